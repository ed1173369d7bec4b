/*
 * Applies a clicked swatch's color as the build color: it is stored globally, shown in the build
 * UI's swatch and painted onto every block's model, then the picker closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class swatch : MonoBehaviour 
{

	public void swatch_clicked()
	{
		Color _color = GetComponent<Image> ().color;

		SoundManagerB.soundManager.source.PlayOneShot (SoundManagerB.soundManager.generic_click, 1.0f);
		
		Game_Data.build_color = _color;
		
		BuildController.buildCtr.color_swatch.color = _color;
		
		for(int i = 0; i < Game_Data.blocks_iterable.Count; i++)
		{
			Game_Data.blocks_iterable[i].transform.Find("model").GetComponent<Renderer>().material.color = _color;
		}
		
		Button_Ctr.buttonCtr.close_colorPicker ();
	}

}
