// Stand-in for Unity's UI (not Unity's code): the widgets' state that src/ sets; nothing is drawn.
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform => transform as RectTransform;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Button : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Outline : MonoBehaviour
	{
		public Color effectColor = Color.black;
	}
}
