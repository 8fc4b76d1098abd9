/*
 * Calls the game's data classes directly, without a scripted run, and checks language text,
 * profile and save files, and level 1's stored layout. Each test sets the static fields it depends
 * on first, as no instance isolates them.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's data classes read and write their real files. They hold static state, so these
/// tests run one at a time in their own collection.
/// </summary>
[Collection("game state")]
public class DataTests
{
	[Fact]
	public void ALanguageRowIsReadInTheChosenLanguageAndNothingInAnUnknownOne()
	{
		GlobalDefines.Instance.GameLanguage = "EN";
		Assert.True(TextManager.LoadLanguage("EN"));
		Assert.Equal("Collect food", TextManager.GetText("TaskLevel1_1"));

		GlobalDefines.Instance.GameLanguage = "XX";
		TextManager.LoadLanguage("XX");
		Assert.Equal("", TextManager.GetText("TaskLevel1_1"));
		// The language is static, so it is put back for the tests that follow in the collection.
		GlobalDefines.Instance.GameLanguage = "EN";
	}

	[Fact]
	public void ProfilesAndSaveGamesGoThroughFilesAndDeletingOneKeepsTheOthers()
	{
		// Saves and profiles go to a new folder, so only the files written below exist there.
		Engine.PersistentDataPath = HostRun.NewDataFolder();
		ProfileStructure.playerName.Clear();
		foreach (string name in new[] { "Ann", "Bob", "Cid" })
		{
			ProfileStructure.playerName.Add(name);
			// Each pass saves under the index of the name just added, with openedLevel two above
			// it: Ann's save holds 2, Bob's 3 and Cid's 4.
			ProfileStructure.numLastId = ProfileStructure.playerName.Count - 1;
			SaveStructure.openedLevel = ProfileStructure.numLastId + 2;
			SaveStructure.levelStatuses[0] = LevelStatus.Gold;
			SaveStructure.Save();
		}
		ProfileStructure.Save();

		ProfileStructure.Load();
		Assert.Equal(new[] { "Ann", "Bob", "Cid" }, ProfileStructure.playerName);
		Assert.Equal(2, ProfileStructure.numLastId);

		// Deleting player 1 is expected to shift Cid's save from save2 down to save1: loading
		// index 1 then gives Cid's 4 and Gold, index 0 still gives Ann's 2, and save2.dat is gone.
		SaveStructure.DeletePlayer(1);
		ProfileStructure.playerName.RemoveAt(1);
		ProfileStructure.numLastId = 1;
		// These fields are reset first, so the asserts can pass only if Load reads the values back
		// from the file.
		SaveStructure.openedLevel = 0;
		SaveStructure.levelStatuses[0] = LevelStatus.Present;
		SaveStructure.Load();
		Assert.Equal(4, SaveStructure.openedLevel);
		Assert.Equal(LevelStatus.Gold, SaveStructure.levelStatuses[0]);
		ProfileStructure.numLastId = 0;
		SaveStructure.Load();
		Assert.Equal(2, SaveStructure.openedLevel);
		Assert.False(File.Exists(Path.Combine(Engine.PersistentDataPath, "save2.dat")));
	}

	[Fact]
	public void LevelOnesLayoutLoadsWithTheValuesItsFilesHold()
	{
		// EditorStructure.Load reads the layout of the level named by NowLevel.
		GlobalDefines.Instance.NowLevel = 1;
		EditorStructure.Load();
		Assert.Equal(6, EditorStructure.editor.Count);
		Assert.Equal("Worker1", EditorStructure.editor[0].name);
		Assert.Equal(Part.Building, EditorStructure.editor[0].part);
		Assert.Equal(Part.Worker, EditorStructure.editor[5].part);
		Assert.Equal(-300f, EditorStructure.editor[5].x);
		Assert.Equal(-100f, EditorStructure.editor[5].z);
		Assert.Equal(300, EditorStructure.timerLeft);
	}
}
