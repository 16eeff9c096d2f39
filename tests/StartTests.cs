using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Jobs: the splash and terms of use lead into the game scene; the game scene boots a new game, and a saved game
// is loaded back on the next start.
public class StartTests
{
    [Fact]
    public void TermsAcceptedOnceThenTheGameSceneLoads()
    {
        if (FreshGame.Outside(this)) return;
        // Prepared but not started, so scene 0, the splash, is loaded by hand below.
        GameScene.Prepare();
        SceneManager.LoadScene(0);
        StandIn.Frames(50);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);   // waits for the answer

        GameObject.Find("TermsOfUseRead").GetComponent<Button>().onClick.Invoke(); // the terms' page, then accept
        GameObject.Find("TermsOfUseAccept").GetComponent<Button>().onClick.Invoke();
        StandIn.Frames(10);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        // The answer is kept in PlayerPrefs, so the terms are asked only once.
        Assert.True(PlayerPrefsExtra.GetBool("IsTermsOfUseAccepted", false));
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void NewGameBootsAndTheSavedGameLoadsOnTheNextStart()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        Assert.Empty(GameScene.Exceptions);
        Assert.NotNull(T_Core.MyShip);
        Assert.NotEmpty(Events.Singletone.NewEventsList);
        foreach (NewEvent e in Events.Singletone.NewEventsList)     // each map point shows an icon of its kind
            if (e.SCR[0].visualComponent != null) Assert.NotNull(e.SCR[0].visualComponent.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(1, SavesManager.Profile.analitics.sessionNumber);
        H_Core.GLOBAL_SAVE(true, true, true, true);

        // The saves written above carry over to NextStart. Its count of 2 sessions shows they were
        // loaded.
        FreshGame.Start(typeof(StartTests).FullName, nameof(NextStart));
    }

    static void NextStart()
    {
        GameScene.Start(keepSaves: true);
        Assert.Equal(2, SavesManager.Profile.analitics.sessionNumber);
        Assert.Empty(GameScene.Exceptions);
    }
}
