using System.Collections.Generic;
using Xunit;

// The nine hidden WickBUTTons along the bus, pressed by the player on night 4 (which starts a few steps north of them), then the menu's way back.
public class WickBUTTonTests
{
	[Fact]
	public void NinePressesWithNoCandleInHandUnlockTheSecretOnSteamLoadWickButtAndTheCreditsButtonLeadsBack()
	{
		using (Session s = new Session { Options = "--steam" })
		{
			// Facing south, walked up to the first button; each next one is four steps east (to the left)
			List<string> commands = new List<string> { "wait 2", "key Return", "wait 12", "play 4", "wait 11", "key Return", "wait 0.5",
				"mouse -10 0", "hold W 6.7", "hold D 0.5", "key E", "wait 1.2" };
			// Buttons 2 to 9: holding A for 2 s moves four steps east to the next one.
			for (int i = 2; i <= 9; i++)
			{
				commands.AddRange(new[] { "hold A 2", "key E", "wait 1.2" });
			}
			// The wait gives the scene change to WickButt time to happen after the ninth press.
			commands.AddRange(new[] { "show WickBUTTonLight_9", "wait 12", "scene" });
			string o = s.Play(commands.ToArray());
			Assert.Contains("WickBUTTonLight_9: active", o);
			Assert.Contains("Steam: achievement WICK_BUTTONS set", o);
			Assert.Contains("scene: WickButt", o);
			Assert.DoesNotContain("Exception in ", o);

			// Second way in: the credits screen's WickButton also loads WickButt.
			o = s.Play("wait 14", "click CreditsButton", "wait 3", "show WickButton", "click WickButton", "wait 10", "scene");
			Assert.Contains("WickButton: active", o);
			Assert.Contains("scene: WickButt", o);
		}
	}
}
