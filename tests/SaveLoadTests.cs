/*
 * Tests that a profile saved through SavesManager loads back as a new object with the same goods,
 * money and day, and that the loaded profile has tutorialFinished set. They also check that
 * altering the saved file's first line makes the load fall back to a fresh profile. Other checks
 * cover goods, money and date rollover on bare profile and map objects. NewGameWithProgress builds
 * the shared starting state, and AssertProgress checks four values of it.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Job: save the game and load it back (SavesManager, as SaveLoadUtils.Save/Load call it).
public class SaveLoadTests
{
    // The scene's SavesManager object and a new profile, as a reset sets it; with goods, money and two days gone.
    static SavesManager NewGameWithProgress()
    {
        // Clears what an earlier test left before the manager is added, so SavesManager.Instance
        // is the object made on the next line.
        StandIn.Reset();
        new GameObject("SavesManager").AddComponent<SavesManager>();
        SavesManager saves = SavesManager.Instance;
        saves.SetProfile(saves.CreateProfile());
        SaveDataProfile profile = SavesManager.Profile;
        profile.AddTovarUNIVERSAL(3, 5);
        profile.AddTovarUNIVERSAL(8, 2, 12);
        profile.ChangePiastres(250);
        // A new profile starts on day 1, as the altered-hash test expects, so two calls leave day
        // 3.
        profile.map.IncreaseDate();
        profile.map.IncreaseDate();
        return saves;
    }

    static void AssertProgress(SaveDataProfile profile, int goods3, int goods8, int piastres, int day)
    {
        Assert.Equal(goods3, profile.GetTowarCountUNIVERSAL(3));
        // Goods 8 are counted with the same third argument, 12, that they were added with.
        Assert.Equal(goods8, profile.GetTowarCountUNIVERSAL(8, 12));
        Assert.Equal(piastres, profile.piastresAmount.Get());
        Assert.Equal(day, profile.map.day.Get());
    }

    [Fact]
    public void SavedProfileLoadsBackTheSame()
    {
        SavesManager saves = NewGameWithProgress();
        SaveDataProfile before = SavesManager.Profile;

        saves.SaveProfile();
        saves.LoadProfile();

        // NotSame shows that LoadProfile replaced the profile object instead of keeping the one in
        // memory.
        Assert.NotSame(before, SavesManager.Profile);
        AssertProgress(SavesManager.Profile, 5, 2, 250, 3);
        Assert.True(SavesManager.Profile.tutorialFinished);   // set only on a profile read from its file
    }

    [Fact]
    public void ProfileWithAlteredHashLoadsFresh()
    {
        SavesManager saves = NewGameWithProgress();
        saves.SaveProfile();

        // Searches all subfolders of the persistent folder and takes the most recently written
        // profile.tsf.
        string file = new DirectoryInfo(SaveLoadUtils.GetPersistentFilePath(""))
            .GetFiles("profile.tsf", SearchOption.AllDirectories).OrderBy(f => f.LastWriteTimeUtc).Last().FullName;
        string[] lines = File.ReadAllLines(file);
        char last = lines[0][lines[0].Length - 1];
        // Swaps a final '0' for '1' and any other final character for '0', so the line keeps its
        // length but no longer matches.
        lines[0] = lines[0].Substring(0, lines[0].Length - 1) + (last == '0' ? '1' : '0');
        File.WriteAllText(file, string.Join("\n", lines));

        saves.LoadProfile();

        AssertProgress(SavesManager.Profile, 0, 0, 0, 1);
        Assert.False(SavesManager.Profile.tutorialFinished);
    }

    [Fact]
    public void GoodsNeverGoBelowZeroAndMoneyCheckAllowsTheExactSum()
    {
        var profile = new SaveDataProfile();
        profile.CheckValues();
        profile.AddTovarUNIVERSAL(3, 2);

        // Taking 5 of 2 returns false, yet the count reads 0 afterwards, and adding one then gives
        // exactly 1.
        Assert.False(profile.DecTowarUNIVERSAL(3, 5));
        Assert.Equal(0, profile.GetTowarCountUNIVERSAL(3));
        profile.AddTovarUNIVERSAL(3, 1);
        Assert.Equal(1, profile.GetTowarCountUNIVERSAL(3));

        profile.ChangePiastres(100, false);
        // 100 is enough for 100 but 101 is not, so the check passes on an exact sum.
        Assert.True(profile.IsEnoughPiastres(100, false));
        Assert.False(profile.IsEnoughPiastres(101, false));
    }

    [Fact]
    public void DateRollsOverMonthAndYear()
    {
        var map = new SaveDataMap { day = 30, month = 12, year = 1 };

        // Day 30 of month 12, year 1 rolls to month 1 of year 2, and the call returns 1.
        Assert.Equal(1, map.IncreaseDate());
        Assert.Equal(1, map.month.Get());
        Assert.Equal(2, map.year.Get());
    }
}
