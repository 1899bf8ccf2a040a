using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Last year's night at the camp (MainPrequel), entered as the menu's Play on the prequel does it (the host's "prequel"). The camp's
// gate is north of the road the night starts on; the graves lie beyond it, and the trail north of the graves passes each child's things
// (Timothy's, Thomas's, Lillian's, Benny's, Caleb's) and, a little further, the place they belong.
public class PrequelTests
{
	/// <summary>
	/// Each run starts a fresh host, so every test plays from the title screen: a short wait,
	/// Return, then time for the menu to settle.
	/// </summary>
	static readonly string[] BOOT = { "wait 2", "key Return", "wait 12" };
	// The page typed, then Next: the walk on rails begins
	static readonly string[] WALK = { "prequel", "wait 11", "key Return" };
	// The walk until the tree has fallen, then back to the road, E by the lamp posts for the key, on to the gate and E at its lock, through
	// and up the path until the graves take over
	static readonly string[] TO_THE_GRAVES = { "wait 19", "mouse 90 0", "hold W 11", "key E", "hold W 0.5", "key E", "wait 1.5", "hold W 5", "key E", "wait 4", "hold W 15", "wait 16" };

	/// <summary>
	/// The first 14 COLLECTIBLETYPE values as names such as COLLECTIBLE_TIMOTHY_3. A member added
	/// past index 13 gets no show line and no raven.
	/// </summary>
	static readonly string[] THINGS = Enumerable.Range(0, 14).Select(i => ((Collectible.COLLECTIBLETYPE)i).ToString()).ToArray();

	static string[] Commands(params IEnumerable<string>[] parts)
	{
		// Flattens the parts in the order given, so the host receives the commands exactly as
		// listed.
		return parts.SelectMany(p => p).ToArray();
	}

	// Up the trail past the graveyard's candle, then a metre at a time with E at each (the things are picked up, and put where they belong),
	// with the checks after the given steps
	static IEnumerable<string> Trail(int steps, Dictionary<int, string[]> checks = null)
	{
		// The first 5 metres are walked with no E.
		yield return "hold W 5";
		for (int i = 0; i < steps; i++)
		{
			yield return "hold W 0.5";
			yield return "key E";
			// Checks are keyed by the 0-based step index and come after that step's E.
			if (checks != null && checks.ContainsKey(i))
			{
				foreach (string check in checks[i])
				{
					yield return check;
				}
			}
		}
	}

	[Fact]
	public void TheWalkLeadsToTheGateTheKeyOpensItAndAtTheGravesTheTorchDiesAndTheCandleLightsTheThingsALaterVisitSkips()
	{
		using (Session s = new Session())
		{
			// On the first visit holding F on the walk skips nothing; the GoBro frame is filmed through and the torch shines
			string o = s.Play(Commands(BOOT, WALK, new[] { "wait 1", "show FPSController_Prequel", "show GoBroFrame", "show LightRay", "hold F 2.5",
				"show FPSController_Prequel", "wait 15.5", "show DownedTree", "show UprightTree", "show TreeDust", "show GoBroFrame",
				"mouse 90 0", "hold W 11", "key E", "hold W 0.5", "key E", "wait 1.5", "show CampKey", "show GateLock", "hold W 5", "key E",
				"wait 4", "show GateLock", "show GateDoorLeft", "hold W 3", "wait 2", "show GateDoorLeft", "hold W 15", "show Letterbox",
				"wait 4", "show LightRay", "wait 6", "show Flashlight(Clone)", "show CandleFlame" }, THINGS.Select(t => "show Item_" + t), new[] { "wait 4", "prefs" }));
			// Only two positions are read, before and after holding F. Going from 145 to 149.91 is
			// 4.91 metres of walking, not a jump, so no skip happened.
			Assert.Equal(new[] { "145", "149.91" }, Regex.Matches(o, @"FPSController_Prequel: active, position \(200, 0.9, ([\d.]+)\)").Select(m => m.Groups[1].Value));
			Assert.Contains("GoBroFrame: active, alpha 1", o);
			Assert.Contains("LightRay: active", o);
			Assert.Contains("DownedTree: active", o);
			Assert.Contains("UprightTree: inactive", o);
			Assert.Contains("TreeDust: active", o);
			// The frame existed earlier in the run and is gone by the later show.
			Assert.Contains("host: no object named GoBroFrame", o);
			Assert.Contains("CampKey: inactive", o);
			Assert.Contains("GateLock: active", o);
			Assert.Contains("GateLock: inactive", o);
			// The gate's left door swung open on its hinge, then slammed shut behind the player
			Assert.Contains("GateDoorLeft: active, position (196.74, 1, 201.48)", o);
			Assert.Contains("GateDoorLeft: active, position (198.5, 1, 200)", o);
			Assert.Contains("Letterbox: active", o);
			Assert.Contains("LightRay: inactive", o);
			Assert.Contains("host: no object named Flashlight(Clone)", o);
			Assert.Contains("CandleFlame: active, position (200, 0.3, 242)", o);
			Assert.Contains("pref PrequelGraveyardSkip = 1", o);
			// One thing of each child has appeared
			Assert.Equal(new[] { "BENNY", "CALEB", "LILLIAN", "THOMAS", "TIMOTHY" },
				Regex.Matches(o, @"Item_COLLECTIBLE_([A-Z]+)_\d: active").Select(m => m.Groups[1].Value).OrderBy(n => n));

			// Once the graves have been reached, a later visit offers the skip: held, the night goes on past the gate
			string later = s.Play(Commands(BOOT, WALK, new[] { "wait 2", "show KBD_SkipToGraveyardHint", "hold F 2.5", "show FPSController_Prequel",
				"show DownedTree", "show CampKey", "show GateLock", "show Candle_Prequel(Clone)", "show Flashlight(Clone)", "hold W 8", "wait 16",
				"show Flashlight(Clone)", "show CandleFlame" }));
			Assert.Contains("KBD_SkipToGraveyardHint: active, text \"Press <#ffa000>F</color> to skip to the graveyard\"", later);
			Assert.Contains("FPSController_Prequel: active, position (200, 0.9, 209.96)", later);
			Assert.Contains("DownedTree: active", later);
			Assert.Contains("CampKey: inactive", later);
			Assert.Contains("GateLock: inactive", later);
			Assert.Contains("Candle_Prequel(Clone): active, position (200, 0, 242)", later);
			Assert.Contains("Flashlight(Clone): active", later);
			Assert.Contains("host: no object named Flashlight(Clone)", later);
			Assert.Contains("CandleFlame: active", later);
		}
	}

	// The children in the order the trail passes their things
	static readonly string[] CHILDREN = { "TIMOTHY", "THOMAS", "LILLIAN", "BENNY", "CALEB" };

	static string[] Ravens(int child)
	{
		return THINGS.Where(t => t.Contains(CHILDREN[child])).Select(t => "call Raven_" + t + " get_CurrentState").ToArray();
	}

	[Fact]
	public void EachThingPutWhereItBelongsUnlocksItsLostItemAndAdvancesTheClockWithItsRavenGuidingAndTheFifthBringsTheEnd()
	{
		using (Session s = new Session())
		{
			// For each child: once their thing is carried (before its place) and once it is put there
			Dictionary<int, string[]> checks = new Dictionary<int, string[]>();
			for (int child = 0; child < CHILDREN.Length; child++)
			{
				// There are 24 steps per child: the thing is carried at step 15 and placed by step
				// 23. The last child is checked at 111 and 119, and 119 is the final index of
				// Trail(120).
				checks[15 + 24 * child] = new[] { "call ForestManager GetTimeOfDay" }.Concat(Ravens(child)).Concat(new[] { "save" }).ToArray();
				checks[23 + 24 * child] = new[] { "call ForestManager GetTimeOfDay" }.Concat(Ravens(child)).Concat(new[] { "save" }).ToArray();
			}
			string o = s.Play(Commands(BOOT, WALK, TO_THE_GRAVES, Trail(120, checks)));
			// Splits on the command's echo; Skip(1) drops everything before the first check. Ten
			// parts means two per child.
			string[] steps = o.Split("> call ForestManager GetTimeOfDay").Skip(1).ToArray();
			// Indexed by how many things have been placed. Each delivery sets one more of the 13
			// flags, and no flag is ever cleared.
			string[] lostItems = { "0000000000000", "0000010000000", "0000011000000", "0001011000000", "0001111000000", "0001111100000" };
			for (int i = 0; i < steps.Length; i++)
			{
				// i=0 is child 0 carried, giving 0. i=1 is child 0 placed, giving 1. i=9 is the
				// fifth child placed, giving 5.
				int delivered = (i + 1) / 2;
				Assert.Contains("GetTimeOfDay: " + delivered, steps[i]);
				Assert.Contains("save lostItemFound = " + lostItems[delivered], steps[i]);
				// The raven at the carried thing's place waits for the player; no other raven of that child's is out, and it is gone once the thing is there
				Assert.Equal(i % 2 == 0 ? 1 : 0, Regex.Matches(steps[i], "get_CurrentState: (GUIDING_WAIT|GUIDING_ACTIVE|WAIT|FLY_IN|IDLE)").Count);
			}
			Assert.Equal(10, steps.Length);
			// steps[8] runs from the fifth child's carried check to its placed check, so it holds
			// the output of the fifth delivery.
			Assert.Contains("[EVENT] Selected Event: Event_PrequelOutro", steps[8]);
			Assert.Contains("[ACHIEVEMENT] LAID_TO_REST", steps[8]);
		}
	}

	static IEnumerable<string> Steps(int count)
	{
		// The same two-command array is repeated by reference. That is harmless because it is only
		// read.
		return Enumerable.Repeat(new[] { "hold W 0.5", "key E" }, count).SelectMany(step => step);
	}

	[Fact]
	public void AThingCountsOnlyAtItsOwnPlaceOneIsCarriedAtATimeAndItsRavenFliesInThenOffWhenPassed()
	{
		using (Session s = new Session())
		{
			// Timothy's thing taken (the third of his, as the intro chose), a wait for his raven, past his place and on with E at every step past
			// Thomas's thing and to Thomas's place; then back to Timothy's
			string o = s.Play(Commands(BOOT, WALK, TO_THE_GRAVES, Trail(14), new[] { "call Raven_COLLECTIBLE_TIMOTHY_3 get_CurrentState",
				"wait 8", "call Raven_COLLECTIBLE_TIMOTHY_3 get_CurrentState", "hold W 5", "show Raven_COLLECTIBLE_TIMOTHY_3" }, Steps(20),
				new[] { "show FPSController_Prequel", "call ForestManager GetTimeOfDay", "save", "show Destination_Thomas", "show Item_COLLECTIBLE_THOMAS_2", "mouse 90 0" },
				Steps(22), new[] { "call ForestManager GetTimeOfDay", "save" }));
			Assert.Contains("get_CurrentState: GUIDING_WAIT", o);
			Assert.Contains("get_CurrentState: IDLE", o);
			Assert.Contains("host: no object named Raven_COLLECTIBLE_TIMOTHY_3", o);
			// Thomas's place is reached at z 289.12.
			Assert.Contains("FPSController_Prequel: active, position (200, 0.9, 289.12)", o);
			// visits[1] lies between the two time checks and includes the turn back; visits[2]
			// follows the last one.
			string[] visits = o.Split("> call ForestManager GetTimeOfDay");
			Assert.Contains("GetTimeOfDay: 0", visits[1]);
			Assert.Contains("save lostItemFound = 0000000000000", visits[1]);
			Assert.Contains("Destination_Thomas: inactive", visits[1]);
			Assert.Contains("Item_COLLECTIBLE_THOMAS_2: active", visits[1]);
			// Only the gate's key was put in place before the turn; Timothy's thing is, on the way back
			Assert.Single(Regex.Matches(o.Substring(0, o.LastIndexOf("> mouse 90 0")), "Delivered"));
			Assert.Contains("Delivered", visits[1].Substring(visits[1].IndexOf("> mouse 90 0")));
			Assert.Contains("GetTimeOfDay: 1", visits[2]);
			Assert.Contains("save lostItemFound = 0000010000000", visits[2]);
		}
	}

	[Fact]
	public void AfterTheFifthTheKidsOpenTheGateBennyGivesChaseAndTheShackLeadsToTheCredits()
	{
		using (Session s = new Session())
		{
			// Back down the trail and through the gate; the walk in; Benny pursuing; west to the shack at a run
			string o = s.Play(Commands(BOOT, WALK, TO_THE_GRAVES, Trail(120), new[] { "wait 2", "show GateDoorLeft", "mouse 90 0",
				"hold W 77", "show FPSController_Prequel", "wait 3.5", "show GateDoorLeft", "show Benny", "sounds", "wait 4", "show Benny", "wait 0.5", "show Benny",
				"mouse -45 0", "hold W+LeftShift 3.5", "wait 1.5", "sounds", "show DoorScratchings", "save", "wait 16", "show Crow", "wait 30", "scene",
				"call FELoop get_CurrentState" }));
			Assert.Contains("GateDoorLeft: active, position (197.06, 1, 201.5)", o);
			Assert.Contains("FPSController_Prequel: active, position (200, 0.9, 201.78)", o);
			Assert.Contains("GateDoorLeft: active, position (198.5, 1, 200)", o);
			Assert.Contains("sound Chase_Benny on ChaseMusic_Benny", o);
			// InvariantCulture keeps '.' as the decimal point whatever the test machine's culture.
			// Only the x coordinate is compared.
			float[] benny = Regex.Matches(o, @"Benny: active, position \(([\d.]+), 0, ([\d.]+)\)").Select(m => float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
			Assert.Equal(216.0f, benny[0]);
			// Three shows of Benny, each x smaller than the one before.
			Assert.True(benny[0] > benny[1] && benny[1] > benny[2], "Benny closes in on the player");
			Assert.Contains("PREQUEL OUTRO: SHACK_DOOR_CLOSE", o);
			Assert.Contains("sound Bark_NoWayOut on TempAudio", o);
			Assert.Contains("DoorScratchings: active", o);
			Assert.Contains("save lostItemFound = 0001111100001", o);
			Assert.Contains("Crow: active", o);
			Assert.Contains("[ACHIEVEMENT] NO_WAY_OUT", o);
			Assert.Contains("scene: Menu", o);
			Assert.Contains("get_CurrentState: CREDITS_MENU", o);
			Assert.DoesNotContain("Exception in", o);
		}
	}

	[Fact]
	public void BarksFollowTheIntroThePlacesSeenWithTheTorchAndWhatIsCarried()
	{
		using (Session s = new Session())
		{
			// Each "sounds" after a moment of the night: the two intro lines on the walk, the tree; the gate come upon before the key, the key, the
			// lock; the kids shutting the gate; the graves' woods entered looking down, then looking up; the candle, the torch dying, the hints; the
			// graves themselves entered, looking up, without the torch; Timothy's thing picked up, then put in its place
			string o = s.Play(Commands(BOOT, WALK, new[] { "wait 1", "sounds", "wait 2.5", "sounds", "wait 11.5", "sounds", "wait 4", "mouse 90 0", "hold W 15",
				"sounds", "hold S 4", "key E", "hold W 0.5", "key E", "wait 1", "sounds", "hold W 5", "key E", "wait 1", "sounds", "wait 3", "hold W 3", "wait 2.6",
				"sounds", "hold W 6", "sounds", "mouse 0 5", "sounds", "hold W 6", "wait 1.5", "sounds", "wait 8", "sounds", "wait 6.5", "sounds", "mouse 0 7",
				"wait 3", "hold W 1.5", "sounds", "hold W 3.5" }, Steps(14), new[] { "sounds", "hold W 3", "key E", "wait 1", "sounds" }));
			// Each part is cut at the next command echo, so only sounds printed by that "sounds"
			// are counted. A moment with no bark gives "".
			string[] barks = o.Split("> sounds").Skip(1).Select(part => string.Join(" ", Regex.Matches(part.Split("\n> ")[0], @"sound (Bark_\w+)")
				.Select(m => m.Groups[1].Value))).ToArray();
			// The two "" entries are the graves' woods entered looking down, and the graves
			// entered without the torch.
			Assert.Equal(new[] { "Bark_Intro01", "Bark_Intro02", "Bark_TreeFalls", "Bark_Gate", "Bark_KeyAfterGate", "Bark_OpensGate", "Bark_KidsCloseGate", "",
				"Bark_NearGravestones", "Bark_FindsCandle", "Bark_FlashlightDies", "Bark_DeliveryHints", "", "Bark_Pickup_TIMOTHY", "Bark_DeliverFirst" }, barks);
		}
	}

	[Fact]
	public void ABarkFadingOutStopsAloneAndTheHigherOneCuttingInPlaysOn()
	{
		using (Session s = new Session())
		{
			// The tree's line fading out (as the skip fades a line), the kids' line starting meanwhile
			string o = s.Play(Commands(BOOT, WALK, new[] { "wait 15", "sounds", "call AudioBanksManager StopBark 0.5",
				"call AudioBanksManager PlayAudioBark Misc Any ANY KidsCloseGate", "wait 1", "sounds" }));
			string[] barks = o.Split("> sounds").Skip(1).Select(part => string.Join(" ", Regex.Matches(part.Split("\n> ")[0], @"sound (Bark_\w+)")
				.Select(m => m.Groups[1].Value))).ToArray();
			Assert.Equal(new[] { "Bark_TreeFalls", "Bark_KidsCloseGate" }, barks);
		}
	}

	[Fact]
	public void TheNooseVanishesWhenLookedAtTheShackDoorSlamsAndTheBurningWomanScaresAndIsFound()
	{
		using (Session s = new Session())
		{
			// At the graves: the noose's scare forced (as the debug menu does) behind the player, who turns to it; the shack door's; then the burning
			// woman, brought out, walked up to (she stands south-west)
			string o = s.Play(Commands(BOOT, WALK, TO_THE_GRAVES, new[] { "call EventManager ForceStartEvent Event_ShackNoose",
				"show FakeObject", "mouse 90 0", "wait 1.5", "sounds", "show NooseDust", "wait 3", "show FakeObject",
				"call EventManager ForceStartEvent Event_ShackDoorSlam", "wait 1", "sounds", "wait 2.5", "sounds",
				"call ScreamingLady Activate", "show FarLady", "mouse 23.03 0", "hold W 12", "wait 2", "show CloseLady", "sounds", "wait 4", "save", "show ScreamingLady" }));
			Assert.Contains("FakeObject: active, position (200, 1.5, 232)", o);
			Assert.Contains("sound NooseVanish_0 on FakeObject", o);
			Assert.Contains("NooseDust: active", o);
			Assert.Contains("host: no object named FakeObject", o);
			Assert.Matches(@"sound CabinDoorCreak_\d on TempAudio", o);
			Assert.Matches(@"sound CabinDoorSlam_\d on TempAudio", o);
			Assert.Contains("FarLady: active", o);
			Assert.Contains("CloseLady: active", o);
			Assert.Contains("sound LadyScream on TempAudio", o);
			Assert.Contains("[ACHIEVEMENT] MOMMY_DEAREST", o);
			Assert.Contains("save lostItemFound = 0000000000010", o);
			Assert.Contains("ScreamingLady: inactive", o);
		}
	}
}
