// Stand-in for the Light Shafts effect (LightShafts component): its values are kept and read back.
using UnityEngine;

public class LightShafts : MonoBehaviour
{
	public float m_SpotFar = 1.0f;
}
