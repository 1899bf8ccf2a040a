using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// A night in the forest (Main), entered as the menu's Play does it (the host's "play N").
public class NightTests
{
	/// <summary>
	/// The gamma screen is confirmed, then the wait runs long enough to take the host's "play"
	/// command.
	/// </summary>
	static readonly string[] START = { "wait 2", "key Return", "wait 12" };
	// No scare events (the debug menu's "Event System: OFF"): the night's clock runs on, and no enemy comes but by the schedule
	const string NO_EVENTS = "call EventManager SetFreezeEvents True";

	// From the start to night N under way: the intro typed, then Next.
	static string[] Night(int night, params string[] then)
	{
		// Eleven seconds let the intro type, Return gives Next, then half a second passes before
		// the caller's commands. "play 1" is night 0 in the game's own log.
		List<string> commands = new List<string>(START) { "play " + night, "wait 11", "key Return", "wait 0.5" };
		commands.AddRange(then);
		return commands.ToArray();
	}

	/// <summary>
	/// There is no Singleline here, so "." stops at line ends and each match stays on one output
	/// line.
	/// </summary>
	static float[] Numbers(string output, string pattern)
	{
		List<float> values = new List<float>();
		foreach (System.Text.RegularExpressions.Match m in Regex.Matches(output, pattern))
		{
			values.Add(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture));
		}
		return values.ToArray();
	}

	/// <summary>
	/// axis 0, 1, 2 is x, y, z; the pattern skips that many "n, " fields, e.g. axis 2 matches the
	/// third number. Only active objects match.
	/// </summary>
	static float[] Positions(string output, string name, int axis)
	{
		return Numbers(output, Regex.Escape(name) + @": active, position \(" + string.Concat(Enumerable.Repeat(@"[-\d.]+, ", axis)) + @"([-\d.]+)");
	}

	const string HELD_FLAME = "CandleLocator/Candle(Clone)/CandleFlameGroup/CandleFlame";
	const string PAUSE_QUIT = "click QuitToMenuButton";

	[Fact]
	public void PlayStartsTheNightAtItsStartBesideALitCandleWithItsEnemiesAndHud()
	{
		using (Session s = new Session())
		{
			// Night 1 starts at x 190, z 190 and night 3 at x 160, z 250. Quitting through the
			// pause menu before play 3 gives the second start.
			string o = s.Play(new List<string>(START) { "play 1", "wait 9", "scene", "show TypewriterHeader", "show FPSController", "show Candle(Clone)",
				"show Candle(Clone)/CandleFlameGroup/CandleFlame", "show Name_TIMOTHY", "show Name_LILLIAN", "key Return", "wait 1", "show CenterText",
				"key Escape", PAUSE_QUIT, "click PauseYesButton", "wait 8", "play 3", "wait 9", "show FPSController", "show Name_THOMAS" }.ToArray());
			Assert.Contains("scene: Main", o);
			Assert.Contains("TypewriterHeader: active, text \"12:00 AM\"", o);
			Assert.Equal(new float[] { 190, 160 }, Positions(o, "FPSController", 0));
			Assert.Equal(new float[] { 190, 250 }, Positions(o, "FPSController", 2));
			Assert.Contains("Candle(Clone): active, position (190.5, ", o);
			Assert.Contains("CandleFlame: active", o);
			Assert.Contains("Name_TIMOTHY: active", o);
			Assert.Contains("Name_LILLIAN: inactive", o);
			Assert.Contains("Name_THOMAS: active", o);
			Assert.Contains("[GAME] Night 0 begins", o);
			Assert.Contains("CenterText: active, text \"12:00 AM\"", o);
		}
	}

	[Fact]
	public void KeysWalkTheMouseTurnsAndRunningTiresUntilRested()
	{
		using (Session s = new Session())
		{
			string o = s.Play(Night(1, "hold W 2", "sounds", "show FPSController", "mouse 45 0", "hold W+LeftShift 7", "show FPSController",
				"call FirstPersonCharacter get_IsOutOfStamina", "hold W+LeftShift 1", "show FPSController", "wait 5", "call FirstPersonCharacter get_IsOutOfStamina",
				NO_EVENTS, "hold W 95", "show FPSController", "sounds"));
			float[] x = Positions(o, "FPSController", 0), z = Positions(o, "FPSController", 2);
			// Two seconds' walk at 2 from the start at z 190.
			Assert.Equal(194.0f, z[0], 1);
			// Running 7 s is 6 s at 4.5 until stamina runs out, then 1 s at the walking 2: 190 +
			// 27 + 2 = 219.
			Assert.Equal(190.0f + 4.5f * 6.0f + 2.0f, x[1], 0);
			// Running while tired moves only at walking pace, 2 in the second.
			Assert.Equal(2.0f, x[2] - x[1], 1);
			// The 45 turn points straight along x, so z holds.
			Assert.Equal(z[0], z[2], 1);
			Assert.Matches("sound (Leaf|Dirt)Footsteps_", o);
			Assert.Contains("get_IsOutOfStamina: True", o);
			Assert.Contains("get_IsOutOfStamina: False", o);
			// Walking on past the forest's edge (x 400), the steps still sound
			Assert.True(x[3] > 400.0f);
			Assert.Contains("sound LeafFootsteps_", o.Substring(o.LastIndexOf("FPSController: ")));
			Assert.DoesNotContain("Exception in ", o);
		}
	}

	[Fact]
	public void SixMatchesEachBurnOutAndAreTossedThenTheBoxIsEmpty()
	{
		using (Session s = new Session())
		{
			// One match is lit, and a second F while it burns lights none (5, 5). Five more, each
			// left 22 s to burn out, empty the box, and F then only shakes it.
			List<string> commands = new List<string>(Night(1, "key F", "wait 1", "show MatchCount", "show Match(Clone)/MatchFlame", "key F", "wait 1",
				"show MatchCount", "wait 20", "show Match(Clone)"));
			for (int i = 0; i < 5; i++)
			{
				commands.AddRange(new[] { "key F", "wait 22" });
			}
			commands.AddRange(new[] { "show MatchCount", "key F", "sounds", "wait 1", "show Match(Clone)" });
			string o = s.Play(commands.ToArray());
			Assert.Equal(new[] { "5", "5", "0" }, Regex.Matches(o, "MatchCount: active, text \"(\\d)\"").Select(m => m.Groups[1].Value));
			Assert.Contains("MatchFlame: active", o);
			// Burned-out matches are gone: once after 20 s and once after F on the empty box.
			Assert.Equal(2, Regex.Matches(o, "no object named Match\\(Clone\\)").Count);
			Assert.Contains("sound mMatchboxShake", o);
		}
	}

	[Fact]
	public void ACandleIsTakenPutDownBlownOutByAGustAndLitAgainFromAMatch()
	{
		using (Session s = new Session())
		{
			string o = s.Play(Night(1, "key E", "wait 1.5", "show " + HELD_FLAME, "key F", "wait 1", "show MatchCounter", "key E", "wait 1.5",
				"show CandleLocator/Candle(Clone)", "wait 60", "show Candle(Clone)/CandleFlameGroup/CandleFlame", "key E", "wait 1.5", "key F", "wait 2",
				"show " + HELD_FLAME, "show MatchCount", "call FPSController set_position 199,5,205.5", "wait 0.5", "key E", "wait 2", "show Candle(Clone)",
				"show CandleLocation_01"));
			// The flame is lit both times the candle is held.
			Assert.Equal(2, Regex.Matches(o, "CandleFlame: active").Count);
			Assert.Contains("MatchCounter: active, group alpha 0", o);
			Assert.Contains("no object named CandleLocator/Candle(Clone)", o);
			Assert.Contains("CandleFlame: inactive", o);
			Assert.Contains("MatchCount: active, text \"5\"", o);
			// Swapped for the candle by the shack, it falls to the ground there
			float ground = Positions(o, "CandleLocation_01", 1)[0];
			Assert.InRange(Positions(o, "Candle(Clone)", 1).Last(), ground - 0.1f, ground + 0.1f);
		}
	}

	[Fact]
	public void ACandleInHandOutlastsTheGustButBurnsDown()
	{
		using (Session s = new Session())
		{
			// Held past the 60 s gust the candle still burns at 65 s, and it is out by 110 s.
			string o = s.Play(Night(1, "key E", "wait 65", "show " + HELD_FLAME, "wait 45", "show " + HELD_FLAME));
			Assert.Contains("CandleFlame: active", o);
			Assert.Contains("CandleFlame: inactive", o);
		}
	}

	[Fact]
	public void FearRisesAwayFromTheLightAndFallsBackInIt()
	{
		using (Session s = new Session())
		{
			string o = s.Play(Night(1, "wait 2", "call FirstPersonCharacter get_FearRating", "hold W+LeftShift 4", "wait 5", "call FirstPersonCharacter get_FearRating",
				"mouse 90 0", "hold W+LeftShift 3.5", "wait 3", "call FirstPersonCharacter get_FearRating"));
			// The E in the pattern takes exponent forms such as 1E-05.
			float[] fear = Numbers(o, "get_FearRating: ([-\\d.E]+)");
			// Fear is under 2 beside the candle, over 20 after running off, and at least 10 lower
			// after running back.
			Assert.True(fear[0] < 2.0f && fear[1] > 20.0f && fear[2] < fear[1] - 10.0f, string.Join(" ", fear));
		}
	}

	[Fact]
	public void ANightLeftToRunReachesDawnUnlocksTheNextAndReturnsToTheMenu()
	{
		using (Session s = new Session())
		{
			// With events frozen, 250 s reaches dawn while the scene is still Main; 30 s later it
			// is Menu. levelUnlocked is 1 after play 1, whose log calls it night 0.
			string o = s.Play(Night(1, NO_EVENTS, "wait 250", "scene", "wait 30", "scene", "save"));
			Assert.Contains("[GAME] Night 0 survived!", o);
			Assert.Contains("scene: Main", o);
			Assert.Contains("scene: Menu", o);
			Assert.Contains("save levelUnlocked = 1", o);
		}
	}

	[Fact]
	public void TheLastNightEndsWithItsOutroAndIsSavedAsBeaten()
	{
		using (Session s = new Session())
		{
			// Into the shack (ahead), where Caleb's tunnel can't follow, before he comes; Benny sleeps far from the light
			string o = s.Play(Night(5, NO_EVENTS, "mouse 2.85 0", "hold W+LeftShift 30", "hold W 1", "wait 354", "show TypewriterMessage", "key Return", "wait 8",
				"scene", "save"));
			Assert.Contains("TypewriterMessage: active, text \"The sun came up and the woods were quiet again.\"", o);
			Assert.Contains("scene: Menu", o);
			Assert.Contains("save beatenLastNormalLevel = True", o);
			Assert.Contains("save levelUnlocked = 0", o);
		}
	}

	[Fact]
	public void PauseFreezesTheNightItsOptionsSaveOnConfirmAndQuitAsksFirst()
	{
		using (Session s = new Session())
		{
			// Holding W while paused must leave z unchanged. Escape closes the pause and then
			// opens it again.
			string o = s.Play(Night(1, "show FPSController", "key Escape", "show PauseButtons", "hold W 1", "show FPSController", "key Escape",
				"show PauseButtons", "key Escape", "click OptionsButton", "click SubtitlesToggle", "click MiniOptionsBackButton", "show PauseConfirmMessageText",
				"click PauseYesButton", "prefs", PAUSE_QUIT, "show PauseConfirmMessageText", "click PauseNoButton", "show PauseButtons", PAUSE_QUIT,
				"click PauseYesButton", "wait 8", "scene"));
			float[] z = Positions(o, "FPSController", 2);
			Assert.Equal(z[0], z[1]);
			Assert.Equal(new[] { "active", "inactive", "active" }, Regex.Matches(o, "PauseButtons: (\\w+)").Select(m => m.Groups[1].Value));
			Assert.Contains("PauseConfirmMessageText: active, text \"Save your changes?\"", o);
			Assert.Contains("pref ShowSubtitles = 1", o);
			Assert.Contains("PauseConfirmMessageText: active, text \"Return to the main menu? This night will be lost.\"", o);
			Assert.Contains("scene: Menu", o);
		}
	}

	[Fact]
	public void EachTutorialHintShowsOnceASaveNamingTheBoundKey()
	{
		using (Session s = new Session())
		{
			string first = s.Play(Night(1, "show SurviveTheNight", "wait 9", "show KBD_PickupHint"));
			Assert.Contains("SurviveTheNight: active, text \"Survive the night\"", first);
			Assert.Contains("KBD_PickupHint: active, text \"Press <#ffa000>E</color> to pick up the candle\"", first);

			// A second play of night 1 in the same session shows neither hint.
			string later = s.Play("wait 12", "play 1", "wait 11", "key Return", "wait 0.5", "show SurviveTheNight", "wait 9", "show KBD_PickupHint");
			Assert.Contains("[GAME] Night 0 begins", later);
			Assert.Contains("SurviveTheNight: inactive", later);
			Assert.Contains("KBD_PickupHint: inactive", later);

			// With tutorials off, the epilogue's forced match hint still fades in
			string off = s.Play("wait 14", "click OptionsButton", "wait 2", "click TutorialsRight", "click SelectButton", "key Escape", "wait 2", "play 6", "wait 15",
				"key Return", "wait 3", "call EventManager ForceStartEvent Event_EpilogueCutscene", "wait 1.5", "show KBD_MatchHint");
			// Alpha above 0 means the hint has begun fading in.
			Assert.True(Numbers(off, @"KBD_MatchHint: active, [^\n]*alpha ([\d.]+)")[0] > 0.0f);
		}
	}

	[Fact]
	public void TheTypewriterTypesPagesPlaysTheVoiceUnlocksEvidenceAndSkipsOnceSeen()
	{
		using (Session s = new Session())
		{
			// play 6 is the game's night 5, at 5:00 AM, and its typed pages unlock the sixth
			// evidence.
			string first = s.Play(new List<string>(START) { "play 6", "wait 9", "show TypewriterHeader", "show TypewriterPrompt", "key Return", "wait 1",
				"show TypewriterSpeaker0", "wait 1.5", "show TypewriterSpeaker1", "wait 3", "save" }.ToArray());
			Assert.Contains("TypewriterHeader: active, text \"5:00 AM\"", first);
			Assert.Contains("TypewriterPrompt: active, text \"Next <sprite=6>\"", first);
			Assert.Contains("TypewriterSpeaker0: active, text \"You came back for us.\"", first);
			Assert.Contains("TypewriterSpeaker1: active, text \"Then stay with us.\"", first);
			Assert.Contains("[GAME] Night 5 begins", first);
			Assert.Contains("save evidenceFound = 000001000", first);

			// Once seen, the intro offers Skip, and Return jumps to its last message.
			string later = s.Play("wait 12", "play 6", "wait 3", "show TypewriterPrompt", "key Return", "show TypewriterMessage");
			Assert.Contains("TypewriterPrompt: active, text \"Skip <sprite=6>\"", later);
			Assert.Contains("TypewriterMessage: active, text \"The last candle. Whatever happened here ends tonight.\"", later);
		}
	}

	[Fact]
	public void CollectiblesAndTheDrawingArePickedUpSavedAndAllThreeUnlockTheAchievementOnSteam()
	{
		using (Session s = new Session())
		{
			// This is set before Play, so the session starts with Steam.
			s.Options = "--steam";
			string o = s.Play(Night(1, "mouse 45 0", "hold W 3.5", "key E", "wait 2", "show DRAWING_01", "key Return", "wait 2", "show DRAWING_01",
				"mouse 90 0", "hold W 7", "key E", "wait 2", "hold W 4", "key E", "wait 2", "hold W 4", "key E", "wait 2", "save"));
			Assert.Contains("DRAWING_01: active", o);
			Assert.Contains("no object named DRAWING_01", o);
			Assert.Contains("save drawingFound = 100000", o);
			Assert.Contains("save collectiblesFound = 110100000000000", o);
			Assert.Contains("Steam: achievement COLLECT_HOUR_1 set", o);
		}
	}

	[Fact]
	public void TheNightPlaysTheCandleAmbienceGrowingAndTheHalfTimeBell()
	{
		using (Session s = new Session())
		{
			string o = s.Play(Night(1, NO_EVENTS, "sounds", "wait 45", "sounds", "wait 76", "sounds"));
			Assert.Contains("sound CandleLoop on Candle(Clone)", o);
			Assert.Contains("sound Ambience_1 on Ambience_1", o);
			Assert.Contains("sound Bell on TempAudio", o);
		}
	}

	// The effects volume turned down to half in the options; on the night the candle is put down, blown out by the gust, taken and lit again, twice
	[Fact]
	public void ACandleLitAgainAndAgainKeepsItsVolumeUnderTheEffectsVolume()
	{
		using (Session s = new Session())
		{
			// Five left steps take the effects volume to 0.5. The candle's volume after each
			// relight must match the first, neither growing nor dropping.
			const string VOLUME = "call CandleLocator/Candle(Clone) get_volume";
			string[] relight = { "key E", "wait 1.5", "wait 60", "key E", "wait 1.5", "key F", "wait 2", VOLUME };
			List<string> commands = new List<string>(START) { "click OptionsButton", "wait 2", "click AudioTab", "wait 0.1", "select SFXVolume", "key LeftArrow",
				"key LeftArrow", "key LeftArrow", "key LeftArrow", "key LeftArrow", "click SelectButton", "key Escape", "wait 2", "play 1", "wait 11", "key Return",
				"wait 0.5", NO_EVENTS, "call SoundManager get_SoundVolumeScale", "key E", "wait 1.5", "key F", "wait 1" };
			commands.AddRange(relight);
			commands.AddRange(relight);
			string o = s.Play(commands.ToArray());
			Assert.Contains("get_SoundVolumeScale: 0.5", o);
			float[] volumes = Numbers(o, "get_volume: ([\\d.E-]+)");
			Assert.Equal(2, volumes.Length);
			Assert.True(volumes[0] > 0.0f && volumes[1] == volumes[0], string.Join(" ", volumes));
		}
	}

	// Two children's chase music on, both let go (each fades out over a few seconds), the first one's taken up again meanwhile
	[Fact]
	public void ChaseMusicTakenUpAgainWhileFadingPlaysOnAndTheOtherStops()
	{
		using (Session s = new Session())
		{
			const string CHASE = "call SoundManager SetChaseMusic ";
			// Both are turned on, both let go, and TIMOTHY is taken up one second into its fade.
			// After 6 s only Timothy's music plays.
			string o = s.Play(Night(1, NO_EVENTS, CHASE + "TIMOTHY True 0.1", CHASE + "THOMAS True 0.1", "wait 1", CHASE + "TIMOTHY False 0.1",
				CHASE + "THOMAS False 0.1", "wait 1", CHASE + "TIMOTHY True 0.1", "wait 6", "sounds"));
			Assert.Contains("sound Chase_Timothy on ChaseMusic_Timothy", o);
			Assert.DoesNotContain("sound Chase_Thomas", o);
		}
	}

	// Lillian flickering in before the player (her event, forced through the EventManager) turns double vision on, and it fades away.
	[Fact]
	public void LillianFlickeringInTurnsDoubleVisionOnAndItFadesAway()
	{
		using (Session s = new Session())
		{
			const string DOUBLE_VISION = "call FirstPersonCharacter get_DoubleVisionEnabled";
			// Double vision is off before, on half a second after the forced flicker, and off
			// again 30 s later.
			string o = s.Play(Night(2, DOUBLE_VISION, "call EventManager ForceStartEvent Event_LillianFlicker", "wait 0.5", DOUBLE_VISION, "wait 30", DOUBLE_VISION));
			Assert.Equal(new[] { "False", "True", "False" }, Regex.Matches(o, "get_DoubleVisionEnabled: (\\w+)").Select(m => m.Groups[1].Value));
		}
	}
}
