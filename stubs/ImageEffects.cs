// Stand-in for the engine's standard image effects: the one the map derives from. Nothing is rendered.
namespace UnityStandardAssets.ImageEffects
{
	public class VignetteAndChromaticAberration : UnityEngine.MonoBehaviour
	{
		public float intensity;
	}
}

// Stand-in for the QuavaRix GUI animator: nothing of it is used, so only its namespace is declared.
namespace QuavaRix.GUIAnimator { }
