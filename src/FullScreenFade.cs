using UnityEngine;

/// <summary>
/// The type of SplashScreen.m_ScreenFade, a field nothing reads.
/// </summary>
public class FullScreenFade : MonoBehaviour
{
}
