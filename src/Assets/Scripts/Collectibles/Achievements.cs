using UnityEngine;
using Steamworks;

/// <summary>
/// Unlocks the game's achievements on Steam.
/// </summary>
public static class Achievements
{
	/// <summary>
	/// Unlocks the achievement and stores it, when Steam runs.
	/// </summary>
	public static void SetAchievement(ACHIEVEMENTS achievement)
	{
		Debug.Log("[ACHIEVEMENT] " + achievement);

		if (SteamManager.Initialized)
		{
			SteamUserStats.SetAchievement(achievement.ToString());
			SteamUserStats.StoreStats();
		}
	}
}
