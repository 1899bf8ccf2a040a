// Stand-in for Steamworks.NET (Steamworks namespace): a plain Steam client; achievements and the cloud flag are kept, and calls do nothing (or return false) while SteamManager says Steam does not run.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
	public struct AccountID_t
	{
		public uint m_AccountID;

		internal AccountID_t(uint value)
		{
			m_AccountID = value;
		}

		public override string ToString()
		{
			return m_AccountID.ToString();
		}
	}

	public struct CSteamID
	{
		readonly uint mAccountId;

		internal CSteamID(uint accountId)
		{
			mAccountId = accountId;
		}

		public AccountID_t GetAccountID()
		{
			return new AccountID_t(mAccountId);
		}

		/// <summary>
		/// This gives the 32-bit account ID, while Steamworks.NET's CSteamID prints its full 64-bit
		/// Steam ID.
		/// </summary>
		public override string ToString()
		{
			return mAccountId.ToString();
		}
	}

	public static class SteamApps
	{
		public static string GetCurrentGameLanguage()
		{
			return SteamManager.Running ? SteamManager.Language : "";
		}
	}

	public static class SteamUser
	{
		public static CSteamID GetSteamID()
		{
			return new CSteamID(SteamManager.Running ? SteamManager.AccountId : 0u);
		}
	}

	public static class SteamRemoteStorage
	{
		internal static bool CloudEnabled = true;

		public static bool IsCloudEnabledForApp()
		{
			return SteamManager.Running && CloudEnabled;
		}

		public static void SetCloudEnabledForApp(bool enabled)
		{
			if (SteamManager.Running)
			{
				CloudEnabled = enabled;
			}
		}
	}

	public static class SteamUserStats
	{
		internal static readonly HashSet<string> Achieved = new HashSet<string>();
		internal static readonly HashSet<string> Stored = new HashSet<string>();

		/// <summary>
		/// Any name is accepted here, while Steam returns false for an achievement the app does not
		/// define.
		/// </summary>
		public static bool SetAchievement(string name)
		{
			if (!SteamManager.Running)
			{
				return false;
			}
			Achieved.Add(name);
			Debug.Log("Steam: achievement " + name + " set");
			return true;
		}

		public static bool ResetAllStats(bool achievementsToo)
		{
			if (!SteamManager.Running)
			{
				return false;
			}
			if (achievementsToo)
			{
				Achieved.Clear();
			}
			Debug.Log("Steam: all stats reset");
			return true;
		}

		public static bool StoreStats()
		{
			if (!SteamManager.Running)
			{
				return false;
			}
			Stored.Clear();
			Stored.UnionWith(Achieved);
			Debug.Log("Steam: stats stored");
			return true;
		}
	}
}
