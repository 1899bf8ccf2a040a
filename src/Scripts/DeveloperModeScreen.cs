/*
 * Developer menu whose UI callbacks write debug switches and unlocks into SaveGameController. Each
 * Toggle method stores its toggle's isOn under a fixed key. The day scrollbar stores an unlocked
 * level. Other buttons call SaveGameController unlock methods or reset Steam stats. Enter, Exit,
 * LoadSettings and SaveSettings do nothing here, so toggles are not refreshed from saved values
 * when the screen opens.
 */
using Steamworks;
using UnityEngine;
using TMPro;
using I2.Loc;    // This must be included to use the Localization features

public class DeveloperModeScreen : MenuScreen 
{
	public MenuScreen mOptionsScreen;

	public UnityEngine.UI.Toggle mInGameDebugToggle;
	public UnityEngine.UI.Toggle mUltraGodModeToggle;
	public UnityEngine.UI.Toggle mGodHealthToggle;
	public UnityEngine.UI.Toggle mGodCandleToggle;
	public UnityEngine.UI.Toggle mPauseTimeToggle;
	public UnityEngine.UI.Toggle mNoHUDToggle;
	public UnityEngine.UI.Toggle mTimmyToggle;
	public UnityEngine.UI.Toggle mOverrideCharacterSpawning;
	public UnityEngine.UI.Toggle mThomasToggle;
	public UnityEngine.UI.Toggle mLilianToggle;
	public UnityEngine.UI.Toggle mBennyToggle;
	public UnityEngine.UI.Toggle mCalebToggle;
	public UnityEngine.UI.Scrollbar mCurrentDayScrollbar;
	public TextMeshPro mCurrentDayText;

	void Start ()
	{
	}
	
	void Update ()
	{
	}

	public override void Enter()
	{
	}

	public override void Exit()
	{
	}

	public void CurrentDayChanged()
	{
		// Truncates value * steps and caps the result at 5. With 6 steps, a value of 0.5 gives 3
		// and a value of 1.0 gives 6, which is capped to 5.
		int currentDay = (int)(mCurrentDayScrollbar.value * mCurrentDayScrollbar.numberOfSteps);
		currentDay = currentDay >= 5 ? 5 : currentDay;
		mCurrentDayText.text = "Current Day: " + currentDay;
		SaveGameController.Instance.SaveLevelUnlocked(currentDay);
	}

	public void ToggleInGameDebugMenu()
	{
		SaveGameController.Instance.SetBool("InGameDebugMenu", mInGameDebugToggle.isOn);
	}

	public void ToggleUltraGodMode()
	{
		SaveGameController.Instance.SetBool("UltraGodMode", mUltraGodModeToggle.isOn);
	}

	public void ToggleGodModeHealth()
	{
		SaveGameController.Instance.SetBool("GodModeHealth", mGodHealthToggle.isOn);
	}

	public void ToggleGodModeCandle()
	{
		SaveGameController.Instance.SetBool("GodModeCandle", mGodCandleToggle.isOn);
	}

	public void TogglePauseTime()
	{
		SaveGameController.Instance.SetBool("PauseTime", mPauseTimeToggle.isOn);
	}

	public void ToggleNOHud()
	{
		SaveGameController.Instance.SetBool("NoHUD", mNoHUDToggle.isOn);
    }

    /// <summary>
    /// Besides storing the setting, it shows or hides the five per-character toggles to match.
    /// </summary>
    public void ToggleOverrideCharacterSpawning ()
	{
		SaveGameController.Instance.SetBool("OverrideCharacterSpawning", mOverrideCharacterSpawning.isOn);
		mTimmyToggle.gameObject.SetActive(mOverrideCharacterSpawning.isOn);
		mThomasToggle.gameObject.SetActive(mOverrideCharacterSpawning.isOn);
		mLilianToggle.gameObject.SetActive(mOverrideCharacterSpawning.isOn);
		mBennyToggle.gameObject.SetActive(mOverrideCharacterSpawning.isOn);
		mCalebToggle.gameObject.SetActive(mOverrideCharacterSpawning.isOn);
	}

	public void ToggleTimmy()
	{
		SaveGameController.Instance.SetBool("TimmyOn", mTimmyToggle.isOn);
	}
	public void ToggleThomas()
	{
		SaveGameController.Instance.SetBool("ThomasOn", mThomasToggle.isOn);
	}
	public void ToggleLilian()
	{
		SaveGameController.Instance.SetBool("LilianOn", mLilianToggle.isOn);
	}
	public void ToggleBenny()
	{
		SaveGameController.Instance.SetBool("BennyOn", mBennyToggle.isOn);
	}

	public void ToggleCaleb()
	{
		SaveGameController.Instance.SetBool("CalebOn", mCalebToggle.isOn);
	}

	public void ResetSteamAchievements()
	{
		// The true argument resets achievements as well as stats, and StoreStats sends the reset
		// to Steam.
		SteamUserStats.ResetAllStats(true);
		SteamUserStats.StoreStats();
	}

	public void UnlockAllCollectables()
	{
		SaveGameController.Instance.UnlockAllCollectables();
	}

	public void UnlockAllEvidence()
	{
		SaveGameController.Instance.UnlockAllEvidence();
	}

	public void UnlockAllDrawings()
	{
		SaveGameController.Instance.UnlockAllDrawings();
	}

	public void UnlockAllPrereqLostItems()
	{
		SaveGameController.Instance.UnlockAllPrereqLostItems();
	}

	public void UnlockAllLostItems()
	{
		SaveGameController.Instance.UnlockAllLostItems();
	}

	/// <summary>
	/// Sets the flag that CreditsMenu reads through GetReduceTextureQuality to show its
	/// m_WickButton.
	/// </summary>
	public void UnlockWickBUTTon()
	{
		SaveGameController.Instance.SaveReduceTextureQuality(true);
	}

	public override void LoadSettings()
	{

	}

	public override void SaveSettings()
	{

	}
}
