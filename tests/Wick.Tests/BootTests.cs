using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

// The first start's gamma screen, the splash and the loading screen into the menu.
public class BootTests
{
	[Fact]
	public void FirstStartSetsGammaThenLoadsMenuAndLaterStartSkipsIt()
	{
		using (Session session = new Session())
		{
			// The waits add to 17 s before the scene is read: 2 to the gamma screen, then 3 to the
			// logo and 12 more. The two right keys are expected to leave the slider at 1.2, the
			// value then stored as the Gamma pref.
			string first = session.Play("wait 2", "show GammaScreen", "key UpArrow", "key RightArrow", "key RightArrow", "show GammaSlider",
				"key DownArrow", "key Return", "wait 3", "show HellbentLogo", "wait 12", "scene", "prefs");
			Assert.Contains("GammaScreen: active", first);
			Assert.Contains("GammaSlider: active, value 1.2", first);
			Assert.Contains("HellbentLogo: active", first);
			Assert.Contains("scene: Menu", first);
			Assert.Contains("pref Gamma = 1.2", first);

			// Same session, so this later start is expected to find the Gamma pref the first run
			// stored; the gamma screen must stay inactive while the logo still shows.
			string later = session.Play("wait 1", "show GammaScreen", "wait 2", "show HellbentLogo");
			Assert.Contains("GammaScreen: inactive", later);
			Assert.Contains("HellbentLogo: active", later);
		}
	}

	[Fact]
	public void LoadingScreenBlinksLoadingTextOverTheLoadingImage()
	{
		using (Session session = new Session())
		{
			List<string> commands = new List<string> { "wait 1", "key Return" };
			// 200 polls 0.1 s apart watch about 20 s of loading.
			for (int i = 0; i < 200; i++)
			{
				commands.AddRange(new[] { "wait 0.1", "show LoadingText", "show LoadingImage_Main" });
			}
			commands.Add("scene");
			string output = session.Play(commands.ToArray());
			// Only distinct texts count: at least three means the text changed at least twice. The
			// failure message lists the texts seen.
			HashSet<string> texts = new HashSet<string>();
			foreach (System.Text.RegularExpressions.Match m in Regex.Matches(output, "LoadingText: active, text \"(Loading[^\"]*)\""))
			{
				texts.Add(m.Groups[1].Value);
			}
			Assert.True(texts.Count >= 3, string.Join(" | ", texts));
			Assert.Contains("LoadingImage_Main: active, alpha 1", output);
			Assert.Contains("scene: Menu", output);
		}
	}
}
