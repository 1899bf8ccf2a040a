using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The front end played from a first start, through the Menu scene, and the menu camera's paths.
public class MenuTests
{
	// A first start: the gamma screen confirmed, the splash, the loading screen, then the menu's opening shot.
	static readonly string[] BOOT = { "wait 1", "key Return", "wait 22" };
	/// <summary>
	/// DEVELOPER repeats OPTIONS' commands before its tab click, so it can be played straight from
	/// the menu. BACK_TO_MENU leaves either screen.
	/// </summary>
	static readonly string[] OPTIONS = { "click OptionsButton", "wait 2" };
	static readonly string[] DEVELOPER = { "click OptionsButton", "wait 2", "click DeveloperTab" };
	static readonly string[] BACK_TO_MENU = { "key Escape", "wait 2" };

	/// <summary>
	/// Each part is either a command group (string[]) or a single command (string), flattened in
	/// order. Any other type fails the cast with InvalidCastException.
	/// </summary>
	static string Play(Session session, params object[] parts)
	{
		return session.Play(parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray());
	}

	/// <summary>
	/// Group 1 of every match is parsed with the invariant culture, so "0.7" reads the same under
	/// any machine locale. Singleline lets "." cross line ends, which the credits pattern needs to
	/// get from the text to its position.
	/// </summary>
	static List<float> Numbers(string output, string pattern)
	{
		return Regex.Matches(output, pattern, RegexOptions.Singleline).Select(m => float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToList();
	}

	[Fact]
	public void FirstVisitPlaysTheOpeningAndNewGameLoadsTheNight()
	{
		using (Session session = new Session())
		{
			// The opening plays on this first visit, so BrivirixPresents is up and the continue
			// row is hidden. New Game then reaches MAIN_TO_PLAY with no confirmation before Main
			// loads.
			string output = Play(session, BOOT, "call FELoop get_CurrentState", "show BrivirixPresents", "show ContinueAndLevelSelect",
				"click NewGameButton", "wait 1", "show ConfirmationScreen", "call FELoop get_CurrentState", "wait 10", "scene");
			Assert.Contains("get_CurrentState: MAIN_MENU", output);
			Assert.Contains("BrivirixPresents: active", output);
			Assert.Contains("ContinueAndLevelSelect: inactive", output);
			Assert.Contains("ConfirmationScreen: inactive", output);
			Assert.Contains("get_CurrentState: MAIN_TO_PLAY", output);
			Assert.Contains("scene: Main", output);
		}
	}

	[Fact]
	public void LaterVisitsSkipTheOpeningOrReturnToTheCreditsAndQuitAsksFirst()
	{
		using (Session session = new Session())
		{
			// ContinueToMainMenu gives a later visit, with no opening. Loading CREDITS lands in
			// the credits state at its camera, and Escape leaves from there. The first Exit is
			// refused with No and the second is confirmed with Yes.
			string output = Play(session, BOOT, "call InterfaceTransitionManager ContinueToMainMenu", "wait 8", "show BrivirixPresents", "call FELoop get_CurrentState",
				"call SceneManager LoadScene CREDITS -1 True", "wait 8", "call FELoop get_CurrentState", "show FrontEndCamera", BACK_TO_MENU, "wait 1",
				"click ExitButton", "wait 0.1", "show ConfirmMessageText", "click NoButton", "wait 0.1", "show ConfirmationScreen",
				"click ExitButton", "wait 0.1", "click YesButton", "wait 0.1", "scene");
			Assert.Contains("BrivirixPresents: inactive", output);
			Assert.Contains("get_CurrentState: MAIN_MENU", output);
			Assert.Contains("get_CurrentState: CREDITS_MENU", output);
			Assert.Contains("FrontEndCamera: active, position (10, 4, 10)", output);
			Assert.Contains("ConfirmMessageText: active, text \"Are you sure you want to quit?\"", output);
			Assert.Contains("ConfirmationScreen: inactive", output);
			// After Yes, the last "scene" prints no scene line; a scene loaded by quitting would
			// fail this.
			Assert.DoesNotContain("scene: ", output);
		}
	}

	[Fact]
	public void NightSelectorKeepsToUnlockedNightsAndWarnsBeforeLastYear()
	{
		using (Session session = new Session())
		{
			// CurrentDay raised twice unlocks up to Night 3, so three right clicks from Night 1
			// stop there. With the prerequisite lost items unlocked, three left clicks from Night
			// 3 pass Night 2 and Night 1 to Last Year, which asks first. Coming back to it after
			// Yes asks nothing, and Continue loads MainPrequel.
			string output = Play(session, BOOT, DEVELOPER, "select CurrentDay", "key RightArrow", "key RightArrow", BACK_TO_MENU,
				"show LevelSelectValue", "show LevelSelectLeft", "click LevelSelectRight", "click LevelSelectRight", "click LevelSelectRight", "show LevelSelectValue",
				"show LevelSelectRight", "show NotFound_COLLECTIBLE_THOMAS_2", "show NotFound_LOSTITEM_03",
				DEVELOPER, "click UnlockAllPrereqLostItems", BACK_TO_MENU, "click LevelSelectLeft", "click LevelSelectLeft", "click LevelSelectLeft", "wait 0.1",
				"show LevelSelectValue", "show ConfirmMessageText", "click YesButton", "wait 1", "show ShackBuilding", "show CabinBuilding", "show CollectiblesPreview",
				"click LevelSelectRight", "wait 1", "click LevelSelectLeft", "wait 0.1", "show ConfirmationScreen", "click ContinueButton", "wait 12", "scene");
			Assert.Contains("LevelSelectValue: active, text \"Night 1\"", output);
			Assert.Contains("LevelSelectLeft: inactive", output);
			Assert.Contains("LevelSelectValue: active, text \"Night 3\"", output);
			// The third right click must not reach Night 4.
			Assert.DoesNotContain("text \"Night 4\"", output);
			Assert.Contains("LevelSelectRight: inactive", output);
			Assert.Contains("NotFound_COLLECTIBLE_THOMAS_2: active", output);
			Assert.Contains("NotFound_LOSTITEM_03: active", output);
			Assert.Contains("LevelSelectValue: active, text \"Last Year\"", output);
			Assert.Contains("The prologue reveals events of the story. Play it now?", output);
			// Last Year shows the cabin instead of the shack and hides the collectibles preview.
			Assert.Contains("ShackBuilding: inactive", output);
			Assert.Contains("CabinBuilding: active", output);
			Assert.Contains("CollectiblesPreview: inactive", output);
			Assert.Contains("ConfirmationScreen: inactive", output);
			Assert.Contains("scene: MainPrequel", output);
		}
	}

	[Fact]
	public void GameplayTabSavesOnSelectOrYesAndDiscardsOnNo()
	{
		using (Session session = new Session())
		{
			string output = Play(session, BOOT, OPTIONS, "click TutorialsRight", "click SelectButton", "prefs",
				"click SubtitlesRight", "key Escape", "wait 0.1", "show ConfirmMessageText", "click NoButton", "wait 2", "prefs",
				OPTIONS, "show SubtitlesValue", "click TutorialsRight", "click AudioTab", "wait 0.1", "click YesButton", "wait 0.1", "prefs",
				"key Escape", "wait 2", "call FELoop get_CurrentState");
			// The output splits at each echoed "> prefs". prefs[1] to prefs[3] hold what the
			// first, second and third prefs commands printed and everything after; prefs[0] is
			// what came before.
			string[] prefs = output.Split("> prefs");
			Assert.Contains("pref ShowTutorials = 0", prefs[1]);
			Assert.Contains("Save your changes?", output);
			// Subtitles start off. The switch to on is dropped by No, so the pref still reads 0
			// and reopening shows Off.
			Assert.Contains("pref ShowSubtitles = 0", prefs[2]);
			Assert.Contains("SubtitlesValue: active, text \"Off\"", output);
			// Leaving for the Audio tab asks to save, and Yes stores tutorials back on. Escape
			// then reaches the menu with no further question.
			Assert.Contains("pref ShowTutorials = 1", prefs[3]);
			Assert.Contains("get_CurrentState: MAIN_MENU", prefs[3]);
		}
	}

	[Fact]
	public void ControlsTabSavesLookAndKeysAndRefusesABoundKey()
	{
		using (Session session = new Session())
		{
			// W is refused for running while forward holds it, and Q takes its place. Forward,
			// picked with the keyboard, is then moved to G.
			string output = Play(session, BOOT, OPTIONS, "click ControlsTab", "wait 0.1", "click InvertLookRight", "click MouseLookSensitivityUp",
				"show MouseLookSensitivityAmount", "click SelectButton", "click KeyBindingsButton", "wait 1", "click GC_RUNKey", "key W", "key Q",
				"select GC_MOVE_FORWARDKey", "key Return", "key G", "click SelectButton", "prefs",
				"click ResetKeyBindingsButton", "show ConfirmMessageText", "click YesButton", "wait 0.1", "show GC_RUNKeyText");
			Assert.Contains("MouseLookSensitivityAmount: active, text \"6\"", output);
			Assert.Contains("Key W is already bound to another control", output);
			Assert.Contains("pref Controller_InvertY = -1", output);
			// The on-screen 6 is saved as 1.2.
			Assert.Contains("pref Mouse_Sensitivity = 1.2", output);
			// 113 and 103 are the KeyCode numbers of Q and G.
			Assert.Contains("pref GC_RUN = 113", output);
			Assert.Contains("pref GC_MOVE_FORWARD = 103", output);
			Assert.Contains("Reset all key bindings to their defaults?", output);
			// Reset returns running to LeftShift.
			Assert.Contains("GC_RUNKeyText: active, text \"LeftShift\"", output);
		}
	}

	[Fact]
	public void ControlsTabGamepadButtonSavesOnYesAndDiscardsOnNo()
	{
		using (Session session = new Session())
		{
			// The gamepad button leaves the tab, so unsaved changes ask first. Yes saves the
			// inverted look; No drops the raised sensitivity, which reads 5 again on the now
			// hidden tab.
			string output = Play(session, BOOT, OPTIONS, "click ControlsTab", "wait 0.1", "click InvertLookRight", "click GamepadButton", "wait 0.1", "show ConfirmMessageText",
				"click YesButton", "wait 1", "prefs", "key Escape", "wait 1", "click MouseLookSensitivityUp", "click GamepadButton", "wait 0.1", "click NoButton", "wait 1",
				"show MouseLookSensitivityAmount");
			Assert.Contains("Save your changes?", output);
			Assert.Contains("pref Controller_InvertY = -1", output);
			Assert.Contains("MouseLookSensitivityAmount: inactive, text \"5\"", output);
		}
	}

	[Fact]
	public void AudioVolumesApplyAtOnceKeepUnderMasterAndSave()
	{
		using (Session session = new Session())
		{
			// Three steps down on master give 0.7. Music raised after that still shows 7, held at
			// the master. SFX one step left is 0.6.
			string output = Play(session, BOOT, OPTIONS, "click AudioTab", "wait 0.1", "click MasterVolumeDown", "click MasterVolumeDown", "click MasterVolumeDown",
				"click MusicVolumeUp", "show MusicVolumeAmount", "select SFXVolume", "key LeftArrow", "click SelectButton", "prefs", "call SoundManager get_MusicVolumeScale",
				"click MasterVolumeDown", "call SoundManager get_MusicVolumeScale", "key Escape", "wait 0.1", "click NoButton", "wait 0.1", "call SoundManager get_MusicVolumeScale");
			Assert.Contains("MusicVolumeAmount: active, text \"7\"", output);
			Assert.Contains("pref MasterVolume = 0.7", output);
			Assert.Contains("pref MusicVolume = 0.7", output);
			Assert.Contains("pref SFXVolume = 0.6", output);
			// Music scale: 0.7 once saved, 0.6 at once on a fourth master step before any save,
			// then 0.7 again when No discards it.
			Assert.Equal(new List<float> { 0.7f, 0.6f, 0.7f }, Numbers(output, "get_MusicVolumeScale: ([\\d.]+)"));
		}
	}

	[Fact]
	public void GraphicsTabAndGammaScreenSave()
	{
		using (Session session = new Session())
		{
			// Nothing changed on a first start asks nothing; a lock discarded on No is off again
			string output = Play(session, BOOT, OPTIONS, "click GraphicsTab", "wait 0.1", "key Escape", "wait 0.1", "show ConfirmationScreen", "wait 2",
				OPTIONS, "click GraphicsTab", "wait 0.1", "click LockFramerateRight", "key Escape", "wait 0.1", "click NoButton", "wait 2",
				"call GraphicsScreen CheckSettingsWereChanged", OPTIONS, "click GraphicsTab", "wait 0.1", "click QualityLeft", "click DisplayModeRight", "click LockFramerateRight",
				"click ResolutionLeft", "click SelectButton", "prefs", "click GammaButton", "show OptionsGammaScreen", "click OptionsGammaIncrement",
				"key Escape", "wait 0.1", "show ConfirmMessageText", "click YesButton", "wait 0.1", "show GraphicsScreen", "prefs");
			Assert.Contains("pref QualityLevel = 2", output);
			Assert.Contains("pref DisplayMode = 1", output);
			Assert.Contains("pref LockFramerate = 1", output);
			Assert.Contains("pref ScreenResolution = 12", output);
			Assert.Contains("pref AspectRatio = 3", output);
			Assert.Contains("OptionsGammaScreen: active", output);
			Assert.Contains("Save your changes?", output);
			Assert.Contains("GraphicsScreen: active", output);
			// One gamma step saves 1.1 through the question Escape raises on the gamma screen,
			// which then returns to the graphics tab.
			Assert.Contains("pref Gamma = 1.1", output);
			Assert.Contains("ConfirmationScreen: inactive", output);
			Assert.Contains("CheckSettingsWereChanged: False", output);
		}
	}

	[Fact]
	public void GraphicsTabKeysReachTheGammaScreenAndLeaveAResolutionThisMonitorLacks()
	{
		using (Session session = new Session())
		{
			// A profile saved on a 3840 x 2160 monitor, played on this 1920 x 1080 one; down from the frame-rate lock, the gamma button asks to save first
			Directory.CreateDirectory(session.Data);
			// This is written before Play, so the profile is in place before any command runs. No
			// on leaving keeps index 19, which this monitor's list lacks, so the saved pref stays
			// 19.
			File.WriteAllText(Path.Combine(session.Data, "PlayerPrefs.json"), "{\"Ints\":{\"ScreenResolution\":19,\"AspectRatio\":2}}");
			string output = Play(session, BOOT, OPTIONS, "click GraphicsTab", "wait 0.1", "select LockFramerateRight", "key DownArrow", "key Return", "wait 0.1",
				"click NoButton", "wait 0.1", "show OptionsGammaScreen", "key Escape", "wait 0.5", "key Escape", "wait 0.1", "click NoButton", "wait 2",
				"call FELoop get_CurrentState", "prefs");
			Assert.Contains("OptionsGammaScreen: active", output);
			Assert.Contains("get_CurrentState: MAIN_MENU", output);
			Assert.Contains("pref ScreenResolution = 19", output);
		}
	}

	[Fact]
	public void DeveloperModeSavesSwitchesAndUnlocksNightsFindingsAndTheWickBUTTon()
	{
		using (Session session = new Session())
		{
			// Three right arrows make Current Day 3, so the level select's right arrow is live.
			// Collectables and drawings fill the shelf and wall but not evidence. UnlockWickBUTTon
			// makes the credits' WickButton load WickButt.
			string output = Play(session, BOOT, DEVELOPER, "click NoHUDToggle", "click InGameDebugMenuToggle", "select CurrentDay", "key RightArrow",
				"key RightArrow", "key RightArrow", "show CurrentDayText", "click UnlockAllCollectables", "click UnlockAllDrawings", "click UnlockWickBUTTon", BACK_TO_MENU,
				"show LevelSelectRight", "click FindingsButton", "wait 3", "show Shelf_COLLECTIBLE_CALEB_3", "show Wall_DRAWING_06", "show Wall_EVIDENCE_1",
				BACK_TO_MENU, "wait 1", "click CreditsButton", "wait 3", "click WickButton", "wait 10", "scene", "prefs");
			Assert.Contains("CurrentDayText: active, text \"Current Day: 3\"", output);
			Assert.Contains("LevelSelectRight: active", output);
			Assert.Contains("Shelf_COLLECTIBLE_CALEB_3: active", output);
			Assert.Contains("Wall_DRAWING_06: active", output);
			Assert.Contains("Wall_EVIDENCE_1: inactive", output);
			Assert.Contains("scene: WickButt", output);
			Assert.Contains("pref NoHUD = 1", output);
			Assert.Contains("pref InGameDebugMenu = 1", output);
		}
	}

	[Fact]
	public void CreditsFollowTheirPathRollFasterWhileHeldAndBackLeaves()
	{
		using (Session session = new Session())
		{
			// These are three samples of the credits text's height one second apart; the last
			// comes after Mouse0 was held for that second.
			string output = Play(session, BOOT, "click CreditsButton", "wait 2.5", "show FrontEndCamera", "show WickButton", "wait 1", "show CreditsText", "wait 1",
				"show CreditsText", "hold Mouse0 1", "show CreditsText", BACK_TO_MENU, "wait 1", "call FELoop get_CurrentState", "show FrontEndCamera", "show CreditsMenu");
			Assert.Contains("FrontEndCamera: active, position (10, 4, 10)", output);
			// Without UnlockWickBUTTon the credits show no WickButton.
			Assert.Contains("WickButton: inactive", output);
			List<float> heights = Numbers(output, "CreditsText: active, text \"WICK.*?position \\(10, ([\\d.]+), 16\\)");
			Assert.Equal(3, heights.Count);
			// The text rises, and the held second climbs more than the plain one, e.g. 1, 2, 4.
			Assert.True(heights[1] > heights[0] && heights[2] - heights[1] > heights[1] - heights[0], string.Join(" ", heights));
			Assert.Contains("get_CurrentState: MAIN_MENU", output);
			Assert.Contains("FrontEndCamera: active, position (0, 2, -10)", output);
			Assert.Contains("CreditsMenu: inactive", output);
		}
	}

	[Fact]
	public void ShackOpensFoundCollectiblesWithTranscriptAndSubtitleButNotLockedEvidence()
	{
		using (Session session = new Session())
		{
			// Subtitles are turned on, so a collectible's line shows as SubtitleText. Collectables
			// are unlocked but evidence is not, so EVIDENCE_1's display stays closed.
			string output = Play(session, BOOT, OPTIONS, "click SubtitlesRight", "click SelectButton", "click DeveloperTab", "click UnlockAllCollectables", BACK_TO_MENU,
				"click FindingsButton", "wait 3", "show FrontEndCamera", "click CollectiblesTab", "wait 1.5", "show FrontEndCamera",
				"click Slot_COLLECTIBLE_TIMOTHY_1Button", "wait 0.6", "show Display_COLLECTIBLE_TIMOTHY_1", "show CollectibleTranscript", "show SubtitleText",
				"key Escape", "wait 1.5", "click EvidenceTab", "wait 1.5", "click Slot_EVIDENCE_1Button", "wait 0.6", "show Display_EVIDENCE_1",
				"key Escape", "wait 1.5", "key Escape", "wait 3", "show FrontEndCamera");
			// The shack view, then the collectibles tab closer in, then the menu's camera again.
			Assert.Contains("FrontEndCamera: active, position (-8, 1.5, 8)", output);
			Assert.Contains("FrontEndCamera: active, position (-9.5, 1.5, 9.5)", output);
			Assert.Contains("Display_COLLECTIBLE_TIMOTHY_1: active", output);
			Assert.Contains("CollectibleTranscript: active, text \"Timothy's keepsake 1, and what it remembers.\"", output);
			Assert.Contains("SubtitleText: active, text \"Timothy: Don't go into the woods at night.\"", output);
			Assert.Contains("Display_EVIDENCE_1: inactive", output);
			Assert.Contains("FrontEndCamera: active, position (0, 2, -10)", output);
		}
	}

	[Fact]
	public void CabinOpensFoundLostItemsOnly()
	{
		using (Session session = new Session())
		{
			// Lost items unlocked through their prerequisites open LOSTITEM_02 but not
			// LOSTITEM_05.
			string output = Play(session, BOOT, DEVELOPER, "click UnlockAllPrereqLostItems", BACK_TO_MENU, "click NewContentButton", "wait 0.1", "click YesButton",
				"wait 1.5", "click FindingsButton", "wait 3", "show FrontEndCamera", "click Slot_LOSTITEM_02Button", "wait 0.6", "show Display_LOSTITEM_02",
				"show LostItemTranscript", "click Slot_LOSTITEM_05Button", "wait 0.6", "show Display_LOSTITEM_05", "key Escape", "wait 3", "call FELoop get_CurrentState");
			Assert.Contains("FrontEndCamera: active, position (-8, 1.5, 8)", output);
			Assert.Contains("Display_LOSTITEM_02: active", output);
			Assert.Contains("LostItemTranscript: active, text \"Lost item 2, left behind at camp last year.\"", output);
			Assert.Contains("Display_LOSTITEM_05: inactive", output);
			Assert.Contains("get_CurrentState: MAIN_MENU", output);
		}
	}

	[Fact]
	public void EpilogueNightChangesTheAmbienceAndBack()
	{
		using (Session session = new Session())
		{
			// Current Day is raised five times, so five right clicks from Night 1 pass Nights 2 to
			// 5 to the Epilogue. There windMain is 0.3 and the leak light's z is 3.5; one night
			// back they are 0.1 and 5.0 again.
			string output = Play(session, BOOT, DEVELOPER, "select CurrentDay", "key RightArrow", "key RightArrow", "key RightArrow", "key RightArrow", "key RightArrow",
				BACK_TO_MENU, "click LevelSelectRight", "click LevelSelectRight", "click LevelSelectRight", "click LevelSelectRight", "click LevelSelectRight", "wait 1.5",
				"show LevelSelectValue", "call WindZone get_windMain", "show ShackLeakLight", "click LevelSelectLeft", "wait 1.5", "call WindZone get_windMain", "show ShackLeakLight");
			Assert.Contains("LevelSelectValue: active, text \"Epilogue\"", output);
			Assert.Equal(new List<float> { 0.3f, 0.1f }, Numbers(output, "get_windMain: ([\\d.]+)"));
			Assert.Equal(new List<float> { 3.5f, 5.0f }, Numbers(output, "ShackLeakLight: active, position \\(-8, 1, ([\\d.]+)\\)"));
		}
	}
}
