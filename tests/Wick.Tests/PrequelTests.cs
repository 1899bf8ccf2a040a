using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// J34-J38: last year's night at the camp (MainPrequel), entered as the menu's Play on the prequel does it (the host's "prequel"). The camp's
// gate is north of the road the night starts on; the graves lie beyond it, and the trail north of the graves passes each child's things
// (Timothy's, Thomas's, Lillian's, Benny's, Caleb's) and, a little further, the place they belong.
public class PrequelTests
{
	static readonly string[] BOOT = { "wait 2", "key Return", "wait 12" };
	// The page typed, then Next: the walk on rails begins
	static readonly string[] WALK = { "prequel", "wait 11", "key Return" };
	// Once the tree has fallen: back to the road, E by the lamp posts for the key, on to the gate and E at its lock, through and up the path
	// until the graves take over
	static readonly string[] TO_THE_GRAVES = { "mouse 90 0", "hold W 11", "key E", "hold W 0.5", "key E", "wait 1.5", "hold W 5", "key E", "wait 4", "hold W 15", "wait 16" };

	static readonly string[] THINGS = Enumerable.Range(0, 14).Select(i => ((Collectible.COLLECTIBLETYPE)i).ToString()).ToArray();

	static string[] Commands(params IEnumerable<string>[] parts)
	{
		return parts.SelectMany(p => p).ToArray();
	}

	// Up the trail past the graveyard's candle, then a metre at a time with E at each (the things are picked up, and put where they belong),
	// with the checks after the given steps
	static IEnumerable<string> Trail(int steps, Dictionary<int, string[]> checks = null)
	{
		yield return "hold W 5";
		for (int i = 0; i < steps; i++)
		{
			yield return "hold W 0.5";
			yield return "key E";
			if (checks != null && checks.ContainsKey(i))
			{
				foreach (string check in checks[i])
				{
					yield return check;
				}
			}
		}
	}

	static string[] Sounds(string output, string after)
	{
		string part = output.Substring(output.IndexOf(after) + after.Length);
		part = part.Substring(0, part.IndexOf("\n> ", part.IndexOf('\n') + 1));
		return Regex.Matches(part, @"sound (\S+) on").Select(m => m.Groups[1].Value).ToArray();
	}

	[Fact]
	public void TheWalkLeadsToTheGateTheKeyOpensItAndAtTheGravesTheTorchDiesAndTheCandleLightsTheThingsALaterVisitSkips()
	{
		using (Session s = new Session())
		{
			string o = s.Play(Commands(BOOT, WALK, new[] { "wait 1", "show FPSController_Prequel", "show GoBroFrame", "show LightRay", "hold F 2.5",
				"show FPSController_Prequel", "wait 15.5", "show DownedTree", "show UprightTree", "show TreeDust", "show GoBroFrame",
				"mouse 90 0", "hold W 11", "key E", "hold W 0.5", "key E", "wait 1.5", "show CampKey", "show GateLock", "hold W 5", "key E",
				"wait 4", "show GateLock", "show GateDoorLeft", "hold W 3", "wait 2", "show GateDoorLeft", "hold W 15", "show Letterbox",
				"wait 4", "show LightRay", "wait 6", "show Flashlight(Clone)", "show CandleFlame" }, THINGS.Select(t => "show Item_" + t), new[] { "wait 4", "prefs" }));
			Assert.Equal(new[] { "145", "149.91" }, Regex.Matches(o, @"FPSController_Prequel: active, position \(200, 0.9, ([\d.]+)\)").Select(m => m.Groups[1].Value));
			Assert.Contains("GoBroFrame: active, alpha 1", o);
			Assert.Contains("LightRay: active", o);
			Assert.Contains("DownedTree: active", o);
			Assert.Contains("UprightTree: inactive", o);
			Assert.Contains("TreeDust: active", o);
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
}
