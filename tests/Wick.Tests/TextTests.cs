using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The language (from the Steam client's setting, else English), terms translated, fonts per language,
// and the galleries' subtitles shown line by line at their times, in the language or in English.
public class TextTests
{
	static readonly string[] BOOT = { "wait 1", "key Return", "wait 22" };
	static readonly string[] SHELF = { "key Escape", "wait 2", "click FindingsButton", "wait 3", "click CollectiblesTab", "wait 1.5" };

	static string Play(Session session, params object[] parts)
	{
		// Flattens string arrays such as BOOT and SHELF in among single commands; any other part
		// type fails the cast.
		return session.Play(parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray());
	}

	// What each "show SubtitleText" printed, in order: the line shown, or "" when none is.
	static string[] Subtitles(string output)
	{
		// A line printed with " (hidden)" counts as "", so text left in a hidden field reads as no
		// subtitle.
		return Regex.Matches(output, "SubtitleText: active, text \"([^\"]*)\"( \\(hidden\\))?").Select(m => m.Groups[2].Success ? "" : m.Groups[1].Value).ToArray();
	}

	[Fact]
	public void SteamLanguageIsTakenItsFontUsedAndSubtitlesTurnedOnOnlyOnItsFirstRun()
	{
		using (Session session = new Session())
		{
			// First run with no options is English and must not write ShowSubtitles.
			string english = Play(session, "wait 1", "key Return", "wait 5", "show LoadingText", "call LoadingText get_font", "prefs");
			Assert.Contains("LoadingText: active, text \"Loading", english);
			Assert.Contains("get_font: Font_English_Normal_DefaultUI", english);
			Assert.Contains("pref Previous_Language = english", english);
			Assert.DoesNotContain("pref ShowSubtitles", english);

			// Same session and data, so this is a later run; only the language source changes.
			session.Options = "--steam --language french";
			string french = Play(session, "wait 15", "show LoadingText", "call LoadingText get_font", "prefs", "click OptionsButton", "wait 2",
				"click SubtitlesRight", "click SelectButton", "prefs");
			Assert.Contains("LoadingText: inactive, text \"Chargement..", french);
			Assert.Contains("get_font: Font_DefaultNormal", french);
			// The pieces are before the first prefs, between the two, and after the second.
			string[] prefs = french.Split("> prefs");
			Assert.Contains("pref Previous_Language = french", prefs[1]);
			// Turned on by the French run because it is the first with that language; the option
			// click then turns it off.
			Assert.Contains("pref ShowSubtitles = 1", prefs[1]);
			Assert.Contains("pref ShowSubtitles = 0", prefs[2]);

			// A further run must keep the player's choice off, not turn it on again.
			string again = session.Play("wait 1", "prefs");
			Assert.Contains("pref ShowSubtitles = 0", again);
		}
	}

	[Fact]
	public void MissingSubtitleFilesFallBackToEnglish()
	{
		using (Session session = new Session())
		{
			session.Options = "--steam --language french";
			string output = Play(session, BOOT, "click OptionsButton", "wait 2", "show BackButtonText", "click DeveloperTab",
				"click UnlockAllCollectables", SHELF, "click Slot_COLLECTIBLE_TIMOTHY_1Button", "wait 0.6", "show CollectibleTranscript", "show SubtitleText",
				"click Slot_COLLECTIBLE_TIMOTHY_2Button", "wait 0.6", "show SubtitleText");
			Assert.Contains("BackButtonText: active, text \"Retour\"", output);
			Assert.Contains("CollectibleTranscript: active, text \"Le souvenir de Timothy", output);
			// Timothy 1 has a French file (French spacing before the colon); Timothy 2 has none
			// and shows the English line.
			Assert.Equal(new[] { "Timothy : N'entre pas dans les bois la nuit.", "Timothy: I climbed the tallest tree to see the lake." }, Subtitles(output));
		}
	}

	[Fact]
	public void GalleryItemShowsEachSubtitleLineBetweenItsStartAndEndAbortsOnLeavingAndNoneWithSubtitlesOff()
	{
		using (Session session = new Session())
		{
			string output = Play(session, BOOT, "click OptionsButton", "wait 2", "click SubtitlesRight", "click SelectButton", "click DeveloperTab",
				"click UnlockAllCollectables", SHELF, "show SubtitleText",
				"click Slot_COLLECTIBLE_TIMOTHY_1Button", "wait 0.1", "show SubtitleText", "wait 1.2", "show SubtitleText", "wait 0.4", "show SubtitleText",
				"wait 0.6", "show SubtitleText", "wait 0.9", "show SubtitleText", "wait 0.5", "show SubtitleText",
				"click Slot_COLLECTIBLE_TIMOTHY_2Button", "wait 0.5", "show SubtitleText", "key Escape", "show SubtitleText",
				"wait 1.5", "key Escape", "wait 3", "click OptionsButton", "wait 2", "click SubtitlesRight", "click SelectButton",
				SHELF, "click Slot_COLLECTIBLE_TIMOTHY_3Button", "wait 0.1", "show SubtitleText", "wait 2", "show SubtitleText", "prefs");
			string first = "Timothy: Don't go into the woods at night.", second = "Timothy: They only come out when it's dark.";
			// Readings by time from clicking Timothy 1: 0.1 s and 1.3 s show the first line, 1.7 s
			// none, 2.3 s and 3.2 s the second, 3.7 s none. Escape clears Timothy 2's line
			// mid-play. After subtitles are turned off, Timothy 3 shows nothing.
			Assert.Equal(new[] { "", first, first, "", second, second, "", "Timothy: I climbed the tallest tree to see the lake.", "", "", "" }, Subtitles(output));
			Assert.Contains("pref ShowSubtitles = 0", output);
		}
	}
}
