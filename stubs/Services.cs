// Stand-ins (not Unity's code) for Unity's ad service and for the SceneManagement namespace that
// Ship_Controller imports. The ad service is never ready here, so no ad is shown.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static string gameId { get; private set; }
		public static bool testMode { get; private set; }
		public static void Initialize(string id, bool test) { gameId = id; testMode = test; }
		public static bool isReady() => false;
		public static void Show() { }
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>Scenes load through Application.LoadLevel; nothing in src/ calls this class.</summary>
	public static class SceneManager { }
}
