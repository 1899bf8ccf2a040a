using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

// The binary save file kept across runs, migrated from its old format, started afresh when damaged or holding other types, cleared by New game's DELETE_PROFILE.
public class SaveDataTests
{
	/// <summary>
	/// Waits are longer than in the prequel tests. Each Play is a separate host process, so
	/// progress survives only through files in session.Data.
	/// </summary>
	static readonly string[] BOOT = { "wait 1", "key Return", "wait 22" };
	/// <summary>
	/// A later run skips the Return. It only waits for the host to come back up on the same data
	/// folder.
	/// </summary>
	static readonly string[] RESTART = { "wait 15" };
	static readonly string[] SHELF = { "click FindingsButton", "wait 3", "show Shelf_COLLECTIBLE_TIMOTHY_1", "show Shelf_COLLECTIBLE_CALEB_3", "show Wall_DRAWING_06" };

	/// <summary>
	/// Each part is either a string[] or a single string. Any other type fails the cast.
	/// </summary>
	static string Play(Session session, params object[] parts)
	{
		return session.Play(parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray());
	}

	static void Write(Session session, string file, object data)
	{
		// The data folder does not exist until something creates it. A file written before the
		// first run needs it made here.
		Directory.CreateDirectory(session.Data);
		using (FileStream f = File.Create(Path.Combine(session.Data, file)))
		{
			// Writes the object as BinaryFormatter output, which is the form the host's save file
			// takes.
			new BinaryFormatter().Serialize(f, data);
		}
	}

	[Fact]
	public void ProgressSavedInOneRunIsThereInTheNextUntilNewGameDeletesTheProfile()
	{
		using (Session session = new Session())
		{
			Directory.CreateDirectory(session.Data);
			File.WriteAllText(Path.Combine(session.Data, "PlayerPrefs.json"), "{\"Ints\":{\"TimothyIntroEvent\":1,\"PrequelGraveyardSkip\":1,\"ShowTutorials\":0}}");
			// Two presses of RightArrow on CurrentDay are read back next run as "Night 3".
			Play(session, BOOT, "click OptionsButton", "wait 2", "click DeveloperTab", "click UnlockAllCollectables", "select CurrentDay", "key RightArrow", "key RightArrow");

			string next = Play(session, RESTART, "show LevelSelectValue", SHELF, "key Escape", "wait 3", "click ContinueAndLevelSelect/NewGameButton", "wait 0.1",
				"show ConfirmMessageText", "click YesButton", "wait 1", "prefs");
			Assert.Contains("LevelSelectValue: active, text \"Night 3\"", next);
			Assert.Contains("Shelf_COLLECTIBLE_CALEB_3: active", next);
			Assert.Contains("Starting a new game deletes your progress. Continue?", next);
			// New game keeps the tutorial option but drops the two progress prefs.
			Assert.Contains("pref ShowTutorials = 0", next);
			Assert.DoesNotContain("TimothyIntroEvent", next);
			Assert.DoesNotContain("PrequelGraveyardSkip", next);

			string after = Play(session, RESTART, "show ContinueAndLevelSelect", SHELF);
			Assert.Contains("ContinueAndLevelSelect: inactive", after);
			Assert.Contains("Shelf_COLLECTIBLE_CALEB_3: inactive", after);
		}
	}

	[Fact]
	public void OldFormatSaveIsMigratedKeepingItsProgress()
	{
		using (Session session = new Session())
		{
			SAVEDATA old = new SAVEDATA();
			// 2 is shown as "Night 3", the same as two RightArrow presses from the first night.
			old.levelUnlocked = 2;
			old.tutorialsEncountered = new BitArray(16);
			old.collectiblesFound = new BitArray(15);
			old.collectiblesFound[0] = true;
			old.evidenceFound = new BitArray(9);
			old.drawingFound = new BitArray(6);
			// drawingFound[5] shows as Wall_DRAWING_06 and collectiblesFound[0] as
			// Shelf_COLLECTIBLE_TIMOTHY_1.
			old.drawingFound[5] = true;
			Write(session, "Save.bytes", old);

			string first = Play(session, BOOT, "show LevelSelectValue", SHELF);
			Assert.Contains("Upgrade to save game version 2 complete", first);
			Assert.Contains("LevelSelectValue: active, text \"Night 3\"", first);
			Assert.Contains("Shelf_COLLECTIBLE_TIMOTHY_1: active", first);
			Assert.Contains("Shelf_COLLECTIBLE_CALEB_3: inactive", first);
			Assert.Contains("Wall_DRAWING_06: active", first);

			// The second run reads the migrated file and must not need another upgrade or hit an
			// exception.
			string next = Play(session, RESTART, SHELF);
			Assert.DoesNotContain("Exception caught", next);
			Assert.Contains("Shelf_COLLECTIBLE_TIMOTHY_1: active", next);
		}
	}

	[Fact]
	public void DamagedOrMissingSaveFileStartsAFreshOne()
	{
		using (Session garbage = new Session(), corrupt = new Session(), foreign = new Session(), missing = new Session())
		{
			Directory.CreateDirectory(garbage.Data);
			// Bytes that do not form a serialized object.
			File.WriteAllBytes(Path.Combine(garbage.Data, "Save.bytes"), Enumerable.Range(0, 2000).Select(i => (byte)(i * 7)).ToArray());
			SAVEDATA_V02 wrong = new SAVEDATA_V02();
			wrong.levelUnlocked = 3;
			wrong.tutorialsEncountered = new BitArray(16);
			wrong.collectiblesFound = new BitArray(14, true);
			wrong.evidenceFound = new BitArray(9);
			wrong.drawingFound = new BitArray(6);
			wrong.lostItemFound = new BitArray(13);
			// A SAVEDATA_V02 in Save.bytes gets the same message as a missing file, not the
			// clearing one.
			Write(corrupt, "Save.bytes", wrong);
			// Another program's data in place of the save: its types are refused, not made
			Hashtable other = new Hashtable();
			other["levelUnlocked"] = 3;
			Write(foreign, "Save.bytes", other);

			foreach (Session session in new[] { garbage, corrupt, foreign, missing })
			{
				string first = Play(session, BOOT, "show ContinueAndLevelSelect");
				Assert.Contains(session == garbage || session == foreign ? "Clearing existing save file and creating a new one!" : "Creating a new save file!", first);
				// Only the Hashtable save is refused by type; the other sessions never print that
				// line.
				Assert.Equal(session == foreign, first.Contains("Type System.Collections.Hashtable is not allowed in a save file"));
				Assert.Contains("ContinueAndLevelSelect: inactive", first);
				// The fresh file made on the first run must load on the second.
				Assert.DoesNotContain("Exception caught", Play(session, RESTART, "show ContinueAndLevelSelect"));
			}
		}
	}
}
