using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Scare events, the enemies and death in a night in the forest (Main), and the rules they rest on: event selection by budget, location
// and encounter count, a state change's leave/enter order, the grapple's hold.
public class EnemyTests
{
	/// <summary>
	/// The first start's keys. A later start in the same session waits 14 s instead (see Night).
	/// </summary>
	static readonly string[] START = { "wait 2", "key Return", "wait 12" };
	/// <summary>
	/// The coordinates after PLACE and TURN are one comma-separated argument, so they take no
	/// spaces.
	/// </summary>
	const string NO_EVENTS = "call EventManager SetFreezeEvents True", PLACE = "call FPSController set_position ", TURN = "call FPSController set_eulerAngles ";

	// From the start (or a later start when the save is there) to night N under way
	static string[] Night(bool first, int night, params string[] then)
	{
		// 'play N' always follows the start keys, whichever start is used.
		List<string> commands = new List<string>(first ? START : new[] { "wait 14" }) { "play " + night, "wait 11", "key Return", "wait 0.5" };
		commands.AddRange(then);
		return commands.ToArray();
	}

	// The debug menu's keys that force event slot (1-8) of a list (1 Misc, 2 Timothy, 3 Lillian, 4 Thomas, 5 Caleb) on its page (NEXT pressed before)
	static string[] Force(int list, int slot, float wait, int page = 1)
	{
		// Force(3, 4, 15, 2) gives BackQuote, Alpha3, Alpha0, Alpha4, wait 15. Page 2 needs one
		// NEXT (Alpha0), page 4 needs three.
		List<string> keys = new List<string> { "key BackQuote", "key Alpha" + list };
		keys.AddRange(Enumerable.Repeat("key Alpha0", page - 1));
		keys.AddRange(new[] { "key Alpha" + slot, "wait " + wait });
		return keys.ToArray();
	}

	// What EventManager logged of the forced event after it started: completed or avoided
	static string Outcome(string output, string name)
	{
		// For an event never forced, IndexOf gives -1 and Substring throws, failing the test. With
		// no outcome logged, the result is an empty string.
		string after = output.Substring(output.IndexOf("[EVENT] Forced Event: " + name));
		return Regex.Match(after, @"\[EVENT\] (Completed|Avoided) Event").Groups[1].Value;
	}

	static string[] States(string output, string enemy)
	{
		// All the enemy's state changes, in log order. The name is as logged, in capitals (CALEB,
		// BENNY).
		return Regex.Matches(output, @"Enemy State \[" + enemy + @"\] > (\w+)").Select(m => m.Groups[1].Value).ToArray();
	}

	[Fact]
	public void TheNightSelectsEventsAndTheDebugMenuForcesOneOfEachEnemy()
	{
		using (Session s = new Session())
		{
			// This Play only turns the in-game debug menu on. The next Play, a later start in the
			// same session, relies on it.
			s.Play("wait 1", "key Return", "wait 22", "click OptionsButton", "wait 2", "click DeveloperTab", "click InGameDebugMenuToggle", "key Escape", "wait 2");
			// The menu lists '6. Event System : ON', so Alpha6 turns selection off (checked below)
			// before any events are forced.
			List<string> commands = new List<string>(Night(false, 2, "wait 22", "key BackQuote", "show DebugEventMenu", "key Alpha6"));
			// Alpha2 opens Timothy's list, and Alpha1 forces its first entry, Event_TimFlicker.
			commands.AddRange(new[] { "key Alpha2", "show DebugEventMenu", "key Alpha1", "wait 2" });
			commands.AddRange(Force(3, 3, 2));
			commands.AddRange(Force(4, 1, 2));
			// The 11 s let Caleb's event run out, so its Avoided outcome below is logged.
			commands.AddRange(Force(5, 1, 11));
			// Inside the bus Lillian's and the fake object's events are called off and leave nothing; the shack's door opens after Lillian's
			commands.AddRange(new[] { PLACE + "265,5,230", "key BackQuote", "key Alpha3", "key Alpha0", "show DebugEventMenu", "key Alpha4", "wait 20", "call Lillian get_CurrentState" });
			commands.AddRange(Force(1, 6, 30, 2));
			commands.AddRange(new[] { "show FakeObject", PLACE + "201.8,5,198", "mouse 90 0" });
			// Slot 3 of Lillian's second page is Event_LillianShack in that listing.
			commands.AddRange(Force(3, 3, 20, 2));
			commands.Add("call ShackDoor get_IsClosed");
			// At the forest's edge, looking out, Thomas's silent event finds him no place and is called off; at the bus he turns his head from the start each run
			commands.AddRange(new[] { PLACE + "390,5,200", TURN + "0,90,0" });
			commands.AddRange(Force(4, 5, 1));
			commands.Add("call Thomas get_CurrentState");
			const string HEAD = "call Thomas/ThomasModel/Head get_localRotation";
			// Two runs, each reading the head at 0.5 s and 1.5 s: four values, compared below.
			for (int i = 0; i < 2; i++)
			{
				commands.AddRange(new[] { PLACE + "265,5,238", TURN + "0,200,0" });
				commands.AddRange(Force(4, 3, 1, 2));
				commands.AddRange(new[] { "wait 0.5", HEAD, "wait 1", HEAD, TURN + "0,20,0", "wait 10" });
			}
			// The twins hop nearer each time the player looks at one and away; another event forced while Tim dashes ends theirs, and run again (below) they attack again
			commands.AddRange(new[] { PLACE + "150,5,275" });
			commands.AddRange(Force(2, 7, 1, 2));
			commands.AddRange(new[] { PLACE + "150,5,260", "wait 1", PLACE + "152.3,5,254" });
			// Three looks at the twin and away, 0.1 s each.
			for (int i = 0; i < 3; i++)
			{
				commands.AddRange(new[] { TURN + "0,180,0", "wait 0.1", TURN + "0,0,0", "wait 0.1" });
			}
			// Forced right after the dash, so no line may come between DASH and these keys
			// (checked below).
			commands.AddRange(Force(1, 2, 1));
			// On the bridge both twins face the player, and a twin's kill hints at the candle only when none is in hand (the night then starts again)
			List<string> bridge = new List<string> { PLACE + "150,5,275" };
			bridge.AddRange(Force(2, 7, 1, 2));
			bridge.AddRange(new[] { PLACE + "150,5,260", "wait 3", "call Timothy get_CurrentState", "call Thomas get_CurrentState", "wait 40", "key Return", "wait 0.5" });
			commands.AddRange(bridge);
			// The two bridge runs, before and after 'key E', give the two kill lines checked
			// below.
			commands.AddRange(new[] { "key E", "wait 2" });
			commands.AddRange(bridge);
			// The church's event takes the player home with the forest back
			commands.AddRange(Force(1, 8, 20, 4));
			commands.AddRange(new[] { PLACE + "40,5,367", "wait 70", "call Terrain get_enabled" });
			string o = s.Play(commands.ToArray());
			// '[^>]*' allows no command's '> ' echo in between, so an event the night chose itself
			// ended within one command.
			Assert.Matches(@"\[EVENT\] Selected Event: Event_\w+ [^>]*\[EVENT\] (Completed|Avoided) Event", o);
			Assert.Contains("1. Misc\n2. Timothy\n3. Lillian\n4. Thomas\n5. Caleb\n6. Event System : ON", o);
			Assert.Contains("[DEBUG] Event System: OFF", o);
			Assert.Contains("Events: Timothy\n\n1. Event_TimFlicker\n2. Event_TimothyIntro", o);
			Assert.Equal("Completed", Outcome(o, "Event_TimFlicker"));
			Assert.Equal("Completed", Outcome(o, "Event_LillianFlicker"));
			Assert.Equal("Completed", Outcome(o, "Event_TomFlicker"));
			// Caleb surfaces in front of the player, then the event gives up on him after its time
			Assert.Equal("Avoided", Outcome(o, "Event_CalebBurstOut"));
			Assert.Contains("SURFACE", States(o, "CALEB"));
			Assert.Contains("3. Event_LillianShack\n4. Event_LillianBus\n5. -----", o);
			Assert.Equal("Avoided", Outcome(o, "Event_LillianBus"));
			Assert.Contains("> call Lillian get_CurrentState\nget_CurrentState: DESPAWN", o);
			Assert.Equal("Avoided", Outcome(o, "Event_ForestFakeObject"));
			Assert.Contains("host: no object named FakeObject", o);
			Assert.Equal("Completed", Outcome(o, "Event_LillianShack"));
			Assert.Contains("> call ShackDoor get_IsClosed\nget_IsClosed: False", o);
			Assert.Equal("Avoided", Outcome(o, "Event_ThomasSilent"));
			// This is the first state read after Event_ThomasSilent was forced.
			Assert.Equal("DESPAWN", Regex.Match(o.Substring(o.IndexOf("Forced Event: Event_ThomasSilent")), @"get_CurrentState: (\w+)").Groups[1].Value);
			string[] head = Regex.Matches(o, @"get_localRotation: (.+)").Select(m => m.Groups[1].Value).ToArray();
			// head[0] and head[1] are one run at 0.5 s and 1.5 s; the second run must repeat them.
			Assert.NotEqual(head[0], head[1]);
			Assert.Equal(head.Take(2), head.Skip(2));
			Assert.Contains("[TIMOTHY] > DASH\n> key BackQuote\n> key Alpha1\n> key Alpha2\nEnemy State [TIMOTHY] > DESPAWN", o);
			// Four: two bridge runs, each reading both Timothy's and Thomas's state.
			Assert.Equal(4, Regex.Matches(o, "get_CurrentState: TIM_TOM_FACING").Count);
			Assert.Matches(@"\((TIM|TOM), CANDLE\), restarting", o);
			Assert.Matches(@"\((TIM|TOM)\), restarting", o);
			Assert.Equal("Completed", Outcome(o, "Event_LillianChurchTeleport"));
			Assert.Contains("[ACHIEVEMENT] SUNDAY_WORSHIP", o);
			Assert.Contains("> call Terrain get_enabled\nget_enabled: True", o);
		}
	}

	[Fact]
	public void LilliansEventsLeaveNoLillianBehindAndHerLeapIsNotCalledOff()
	{
		using (Session s = new Session())
		{
			s.Play("wait 1", "key Return", "wait 22", "click OptionsButton", "wait 2", "click DeveloperTab", "click InGameDebugMenuToggle", "key Escape", "wait 2");
			// Floating towards the player she rises with her agent; the bus's, waited out away from the bus; hide and seek left for another
			// event while she counts; by the sofa, the player walks up to her just before her chase would start
			List<string> commands = new List<string>(Night(false, 2, NO_EVENTS, "call EventManager ForceStartEvent Event_LillianFloatTowards", "show LillianModel",
				"show Lillian", "call EventManager AbortEvent Event_LillianFloatTowards", "wait 3", "call Lillian get_CurrentState"));
			// Slot 4 of Lillian's second page, the bus event, run while away from the bus.
			commands.AddRange(Force(3, 4, 15, 2));
			commands.Add("call Lillian get_CurrentState");
			commands.AddRange(Force(3, 8, 16));
			// The DASH check below reads from 'Forced Event: Event_ForestOwl', which only this
			// Misc force can log.
			commands.AddRange(Force(1, 2, 4));
			commands.AddRange(new[] { "call Lillian get_CurrentState", PLACE + "236,5,280" });
			commands.AddRange(Force(3, 2, 4.7f, 2));
			// The player is moved 12 m along z, from 280 to 292.
			commands.AddRange(new[] { PLACE + "236,5,292", "wait 3", "call Lillian get_CurrentState" });
			string o = s.Play(commands.ToArray());
			// The model under the agent (x and z), not at the world's origin
			Assert.Equal(Regex.Match(o, @"\nLillian: active, position \(([-\d.]+), [-\d.]+, ([-\d.]+)\)").Result("$1 $2"),
				Regex.Match(o, @"LillianModel: active, position \(([-\d.]+), [-\d.]+, ([-\d.]+)\)").Result("$1 $2"));
			// One read each: after the abort, the bus event, the owl, and the sofa.
			Assert.Equal(new[] { "DESPAWN", "DESPAWN", "DESPAWN", "GRAPPLE" }, Regex.Matches(o, @"get_CurrentState: (\w+)").Select(m => m.Groups[1].Value));
			Assert.Equal("Avoided", Outcome(o, "Event_LillianBus"));
			Assert.DoesNotContain("DASH", States(o.Substring(o.IndexOf("[EVENT] Forced Event: Event_ForestOwl")), "LILLIAN"));
			// Her first three states after the sofa force must run straight from LEAP to GRAPPLE,
			// with no DESPAWN, so the leap was not called off.
			Assert.Equal(new[] { "LILLIAN_FACEAWAY", "LEAP", "GRAPPLE" }, States(o.Substring(o.IndexOf("[EVENT] Forced Event: Event_LillianLocation")), "LILLIAN").Take(3));
		}
	}

	[Fact]
	public void BennyWakesToACandlesLightPoundsItOutAndSleepsAgain()
	{
		using (Session s = new Session())
		{
			// The player leaves the first candle burning behind him; Benny, asleep, is brought 35 m beyond it
			string o = s.Play(Night(true, 4, NO_EVENTS, "mouse 90 0", "hold W 12", "wait 20", "sounds", "call Benny Warp 245,0,214", "wait 40", "sounds"));
			// Only leading DESPAWN entries are skipped.
			Assert.Equal(new[] { "SLEEPING", "WAKEUP", "CHASE", "POUND_CANDLE", "SPOTTED", "CHASE", "SLEEPING" }, States(o, "BENNY").SkipWhile(x => x == "DESPAWN"));
			Assert.Contains("[ACHIEVEMENT] GO_BACK_TO_SLEEP", o);
			// Of the two 'sounds' listings, only one may hold the candle's loop.
			Assert.Single(Regex.Matches(o, "sound CandleLoop on Candle"));
		}
	}

	[Fact]
	public void BennyCatchesThePlayerWhoDiesWithHisHintAndTheNightStartsAgain()
	{
		using (Session s = new Session())
		{
			// The player holds the lit candle; Benny is brought 40 m away. In the grapple he holds on whatever state is asked of him.
			List<string> commands = new List<string>(Night(true, 4, NO_EVENTS, "key E", "wait 30", "call Benny Warp 250,0,290", "wait 20"));
			// 40 reads 0.25 s apart cover 10 s.
			for (int i = 0; i < 40; i++)
			{
				commands.AddRange(new[] { "wait 0.25", "call Benny get_CurrentState", "show DeathHintText" });
			}
			string o = s.Play(commands.ToArray());
			// Distinct keeps first appearances in order, so repeats while he holds do not count.
			Assert.Equal(new[] { "SLEEPING", "WAKEUP", "CHASE", "GRAPPLE", "IDLE" }, States(o, "BENNY").SkipWhile(x => x == "DESPAWN").Distinct().Take(5));
			Assert.Contains("[GAME] Player died on night 3 (BENNY), restarting the night", o);
			string dying = o.Substring(o.IndexOf("Enemy State [BENNY] > IDLE"));
			// From the IDLE asked of him on, a GRAPPLE read shows he held.
			Assert.Contains("get_CurrentState: GRAPPLE", dying);
			Assert.Contains("DeathHintText: active, text \"Benny wakes to light. Let him sleep.\", alpha 1", o);
			// Two starts: the night itself, and its restart after the death.
			Assert.Equal(2, Regex.Matches(o, @"\[GAME\] Starting night 3").Count);
		}
	}

	[Fact]
	public void TimothysTurnsDriveHisDirectionAndHeJumpsOutFromBehindATreeIntoThePlayersView()
	{
		using (Session s = new Session())
		{
			// Timothy, 10 m north of the player, faces him as the player steps north-west, north-east, then west: right, right across north, left across north
			const string DIRECTION = "call TimothyModel GetFloat Direction";
			List<string> commands = new List<string>(Night(true, 2, NO_EVENTS, "call Timothy set_IsPresent True", "call Timothy Warp 230,0,170",
				"call Timothy SetCharacterState TIM_TOM_FACING True", "wait 1"));
			foreach (string place in new[] { "222,5,178", "238,5,178", "220,5,171" })
			{
				// Two reads 0.1 s apart at each of three places give six values.
				commands.AddRange(new[] { PLACE + place, "wait 0.1", DIRECTION, "wait 0.1", DIRECTION, "wait 1" });
			}
			// North of the big pine, looking just east of south, the player walks on until Timothy jumps out from behind it on his right
			commands.AddRange(new[] { PLACE + "223.6,5,176", "mouse -62.5 0", "call EventManager ForceStartEvent Event_TimothyTreeJump", "wait 1.5", "hold W 2.5",
				"show Timothy", "wait 0.5", "show Timothy" });
			string o = s.Play(commands.ToArray());
			Assert.Equal(new[] { "1", "1", "1", "1", "-1", "-1" }, Regex.Matches(o, @"GetFloat: (\S+)").Select(m => m.Groups[1].Value));
			// Facing the player, he jumps to his right: east, across the player's view
			float[] x = Regex.Matches(o, @"Timothy: active, position \(([\d.]+)").Select(m => float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
			Assert.Contains("Enemy State [TIMOTHY] > TIMOTHY_TREEJUMP", o);
			Assert.True(x[1] > x[0] + 1.0f);
		}
	}

	[Fact]
	public void EventsAreSelectedWithinTheBudgetAtThePlayersPlaceLeastMetFirst()
	{
		using (Session s = new Session())
		{
			// The bus's inside has one event, the bus noises (scare 10 and up): out of a budget of 0, in one of 20, and once met no longer first
			const string IN = "call EventManager SetLocationOccupied INSIDEBUS True", OUT = "call EventManager SetLocationOccupied INSIDEBUS False";
			const string END = "call EventManager AbortEvent Event_ForestOwl", LATER = "call EventManager ResetCooldown";
			// Each IN logs one PreferedLocation: at budget 0, at budget 20, and after the bus
			// noises were met, giving NONE, INSIDEBUS, NONE.
			string o = s.Play(Night(true, 2, "wait 8", "call EventManager set_SuspenseTotal 0", IN, END, OUT, LATER, "call EventManager set_SuspenseTotal 20",
				"wait 7.5", IN, END, "call EventManager ForceStartEvent Event_BusNoises", OUT, LATER, "wait 7.5", IN));
			Assert.Equal(new[] { "NONE", "INSIDEBUS", "NONE" }, Regex.Matches(o, @"PreferedLocation: (\w+)").Select(m => m.Groups[1].Value));
			// '[^>]*' allows no command echo between the selection and the exit, after which
			// Completed must follow.
			Assert.Matches(@"Selected Event: Event_BusNoises[^>]*> call EventManager SetLocationOccupied INSIDEBUS False\s+\[EVENT\] Completed", o);
		}
	}

	[Fact]
	public void AStateIsLeftBeforeTheNextIsEntered()
	{
		using (Session s = new Session())
		{
			// Lillian's waiting cry: leaving it stops her crying, entering it starts it; entered again it cries on
			const string WAIT = "call Lillian SetCharacterState LILLIAN_WITCH True";
			// Three 'sounds' listings, with the loop in the first two: entering the state again
			// after leaving it restarts the cry.
			string o = s.Play(Night(true, 2, WAIT, "sounds", "wait 1", WAIT, "sounds", "call Lillian SetCharacterState DESPAWN True", "sounds"));
			Assert.Equal(2, Regex.Matches(o, "sound Lillian_Loop on Lillian").Count);
			// Nothing after DESPAWN: leaving the state stops the loop.
			Assert.DoesNotContain("sound Lillian_Loop", o.Substring(o.IndexOf("> call Lillian SetCharacterState DESPAWN")));
		}
	}
}
