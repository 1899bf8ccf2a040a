// Stand-in for the gamma image effect (GammaCorrectionEffect) and the [Compact] inspector attribute (CompactAttribute): the gamma value is kept and read back.
using UnityEngine;

public class GammaCorrectionEffect : MonoBehaviour
{
	public float gamma = 1.0f;
}

public sealed class CompactAttribute : PropertyAttribute
{
	public CompactAttribute()
	{
	}
}
