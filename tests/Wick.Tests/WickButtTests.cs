using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

// The WickButt mini-game, entered as the game's buttons enter it (the host's `load WickButt`), played by a player who
// watches where Wickbutt is (a command at a time) and looks at him or away.
public class WickButtTests
{
	const float KILL_DISTANCE = 2.0f;	// WB_AI.mKillDistance
	/// <summary>
	/// Each printed coordinate is rounded by up to 0.005, so a coordinate difference is off by up
	/// to 0.01 and the distance by up to √3 × 0.01 ≈ 0.017.
	/// </summary>
	const float SHOWN = 0.02f;			// how near the positions `show` prints (to 0.01) give a distance

	[Fact]
	public void UnseenWickbuttCatchesThePlayerAtTheKillDistanceWithoutSanityLost()
	{
		using (Player player = new Player())
		{
			player.Enter();
			player.LookDown();
			string caught = player.WaitForGameOver();
			Assert.DoesNotContain("WickButt: sanity", caught);
			// Inside the kill distance when caught but outside it one step before, so the catch
			// happened on crossing it.
			Assert.True(player.CaughtAt < KILL_DISTANCE + SHOWN && player.Before > KILL_DISTANCE - SHOWN, "caught at " + player.CaughtAt + ", not at " + player.Before);
		}
	}

	[Fact]
	public void WatchedWickbuttBarelyCreepsWhileTheStareDrivesThePlayerInsane()
	{
		using (Player player = new Player())
		{
			player.Enter();
			player.WaitUntilWithin(50.0f);
			player.LookAtWickbutt(0.5f);
			float[] before = player.AI;
			player.Step("wait 2");
			float[] after = player.AI;
			// Only x and z are compared, so height changes don't count as movement.
			Assert.True(Math.Abs(after[0] - before[0]) + Math.Abs(after[2] - before[2]) < 1.5f, "Wickbutt moved while watched");

			string stare = player.WaitForGameOver();
			Assert.Contains("WickButt: sanity 9%", stare);
			// Ending more than 10 away means sanity ended the game before Wickbutt could reach the
			// kill distance.
			Assert.True(player.CaughtAt > 10.0f, "caught at " + player.CaughtAt);
		}
	}

	// The host, played a few commands at a time: each Run returns what those commands printed.
	sealed class Player : IDisposable
	{
		static readonly Regex POSITION = new Regex(@"(WickButt|WB_Player): active, position \(([-\d.]+), ([-\d.]+), ([-\d.]+)\)");
		readonly string mData = Path.Combine(Path.GetTempPath(), "wick-" + Guid.NewGuid().ToString("N"));
		readonly Process mHost;
		float mYaw = 0.0f;	// the player's facing, degrees clockwise from +z
		public float CaughtAt = float.MaxValue;	// the distance Wickbutt was at in the frame the game ended
		public float Before = float.MaxValue;	// and in the frame before
		public float[] AI;	// where Wickbutt and the player were at the last step
		public float[] Me;

		public Player()
		{
			// A data directory of its own keeps each test's saved state apart.
			ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Wick.Host.dll") + "\" --data \"" + mData + "\"");
			start.RedirectStandardInput = true;
			start.RedirectStandardOutput = true;
			start.WorkingDirectory = AppContext.BaseDirectory;
			mHost = Process.Start(start);
		}

		public string Run(params string[] commands)
		{
			foreach (string command in commands)
			{
				mHost.StandardInput.WriteLine(command);
			}
			// "scene" marks the end of this batch; reading stops at its reply, which is kept in
			// the output.
			mHost.StandardInput.WriteLine("scene");
			StringBuilder output = new StringBuilder();
			string line;
			while ((line = mHost.StandardOutput.ReadLine()) != null && !line.StartsWith("scene: "))
			{
				output.AppendLine(line);
			}
			return output.AppendLine(line).ToString();
		}

		public void Enter()
		{
			Assert.Contains("scene: WickButt", Run("load WickButt", "wait 3"));
		}

		// Plays the commands, then looks where Wickbutt and the player are; what that printed.
		public string Step(params string[] commands)
		{
			string output = Run(commands.Concat(new[] { "show WickButt", "show WB_Player" }).ToArray());
			// Cleared first so a missing position reads as unknown, not stale.
			AI = Me = null;
			foreach (System.Text.RegularExpressions.Match m in POSITION.Matches(output))
			{
				float[] p = { Number(m, 2), Number(m, 3), Number(m, 4) };
				if (m.Groups[1].Value == "WickButt") { AI = p; } else { Me = p; }
			}
			return output;
		}

		public float Distance()
		{
			if (AI == null || Me == null)
			{
				return float.MaxValue;
			}
			return (float)Math.Sqrt((AI[0] - Me[0]) * (AI[0] - Me[0]) + (AI[1] - Me[1]) * (AI[1] - Me[1]) + (AI[2] - Me[2]) * (AI[2] - Me[2]));
		}

		// Waits until Wickbutt is nearer than the distance.
		public void WaitUntilWithin(float distance)
		{
			// Capped at 600 half-second steps, 300 s of game time.
			for (int i = 0; i < 600 && Distance() >= distance; i++)
			{
				Step("wait 0.5");
			}
			Assert.True(Distance() < distance, "Wickbutt never came");
		}

		// Turns to face Wickbutt and keeps looking for a while.
		public void LookAtWickbutt(float seconds)
		{
			// Atan2(dx, dz) matches mYaw's convention: dx 1, dz 0 gives 90°.
			float yaw = (float)(Math.Atan2(AI[0] - Me[0], AI[2] - Me[2]) * 180.0 / Math.PI);
			// The division assumes one mouse unit turns two degrees. Invariant culture keeps "."
			// as the decimal point.
			Run(string.Format(CultureInfo.InvariantCulture, "mouse {0} 0", (yaw - mYaw) / 2.0f));
			mYaw = yaw;
			Step("wait " + seconds.ToString(CultureInfo.InvariantCulture));
		}

		public void LookDown()
		{
			Step("mouse 0 -45", "wait 0.1");
		}

		// Waits, watching the distance, until the game is over; what was printed meanwhile.
		public string WaitForGameOver()
		{
			StringBuilder output = new StringBuilder();
			for (int i = 0; i < 6000; i++)
			{
				Before = CaughtAt;
				CaughtAt = Distance();
				// Steps shrink to 0.02 s within 5 so Before and CaughtAt bracket the kill distance
				// closely.
				string step = Step(CaughtAt < 5.0f ? "wait 0.02" : "wait 0.2");
				output.Append(step);
				if (step.Contains("WickButt game over: DeathByWickbutt"))
				{
					return output.ToString();
				}
			}
			throw new Exception("the game never ended");
		}

		static float Number(System.Text.RegularExpressions.Match m, int group)
		{
			return float.Parse(m.Groups[group].Value, CultureInfo.InvariantCulture);
		}

		public void Dispose()
		{
			mHost.StandardInput.Close();
			// Waiting for exit before deleting keeps the directory from being removed while the
			// host still uses it.
			mHost.WaitForExit();
			if (Directory.Exists(mData))
			{
				Directory.Delete(mData, true);
			}
		}
	}
}
