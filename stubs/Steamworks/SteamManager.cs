// Stand-in for Steamworks.NET's sample SteamManager: whether the Steam client runs, and that client's settings, are the host's to set.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	internal static bool Running;
	internal static string Language = "english";
	internal static uint AccountId;

	public static bool Initialized
	{
		get { return Running; }
	}
}
