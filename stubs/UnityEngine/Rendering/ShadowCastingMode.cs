// Stand-in for UnityEngine.Rendering.ShadowCastingMode (Unity 5.x).
namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
		Off = 0,
		On = 1
	}
}
