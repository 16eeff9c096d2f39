/*
 * Integration tests drive a started game scene through multiplayer rooms and chat, the gold shop,
 * startup analytics and ads, the window stack, gamepad binding and the logging crash guard. Every
 * test returns at once when FreshGame.Outside(this) is true. Otherwise it prepares or starts the
 * scene, acts through calls, key presses and StandIn frames, and asserts the outcome. Logged hooks
 * the Unity log so tests can check exact lines. The multiplayer test hands over to
 * NetworkSettingsShownOnTheNextStart through FreshGame.Start, so the saved settings are read back
 * by a second start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Jobs: multiplayer rooms and chat, the gold shop, ads and analytics at the start, the window stack and the back key,
// logging and the crash guard.
public class ServicesTests
{
    // every line that reaches the Unity log
    internal static List<string> Logged()
    {
        var lines = new List<string>();
        // Only the message text is kept, not the stack or the type; anything logged before the
        // call is absent from the list.
        Application.logMessageReceived += (condition, stack, type) => lines.Add(condition);
        return lines;
    }

    [Fact]
    public void MultiplayerJoinsARoomOfItsOwnChatsAndKeepsTheNetworkSettings()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        H_Network net = H_Network.singletone;
        net.BTN_JoinRandomGme();
        StandIn.Frames(20);
        Assert.True(net.MAIN_button.activeSelf);             // the player of this machine is signed in: the buttons show,
        Assert.True(PhotonNetwork.inRoom);                   // no room to join at random, so the game makes its own
        Assert.True(net.ANYGAME.activeSelf);
        Assert.Contains("You joined the game", net.NewChatText.text);

        net.Say(0);                                          // a phrase of the chat's list, then a typed line
        Assert.EndsWith("Yes", net.NewChatText.text);
        StandIn.Press(KeyCode.Return);
        // The frames after each Return give the chat input time to be read before its text is
        // checked.
        StandIn.Frames(2);
        net.NewChatInput.text = "Ahoy";
        StandIn.Press(KeyCode.Return);
        StandIn.Frames(2);
        Assert.EndsWith("Ahoy", net.NewChatText.text);

        net.ChangeRegion(2);                                 // US: the game leaves, connects again and joins again
        StandIn.Frames(20);
        Assert.True(PhotonNetwork.inRoom);
        net.LeaveRoom();
        StandIn.Frames(2);
        Assert.True(net.FIRST_PANEL.activeSelf);
        net.RoomName.text = "Tortuga";                       // a typed room: its button joins it, or makes it
        net.joinOrCreate.onClick.Invoke();
        StandIn.Frames(20);
        // The room takes the typed name whether it was joined or created.
        Assert.Equal("Tortuga", PhotonNetwork.room.Name);
        foreach (GameObject b in new[] { net.OpenPublicBtn, net.ON_alliesBTN, net.ON_SpactatorBTN })
            b.GetComponent<Button>().onClick.Invoke();       // games open to the public, all allies, a spectator
        // Both must be false: the all-allies setting and whether the player's ship object is
        // active.
        Assert.False(SavesManager.Instance.Settings.networkAllAlly || T_Core.MyShip.gameObject.activeSelf);
        net.ON_SpactatorBTN.GetComponent<Button>().onClick.Invoke();
        H_Core.GLOBAL_SAVE(true, false, false, false);       // into the player's own folder
        // The expected path joins persistentDataPath, the OS user name, a Settings folder and
        // settings.tsf.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, Environment.UserName, "Settings", "settings.tsf")));
        Assert.Empty(GameScene.Exceptions);
        // The class and method name passed here make the next run call
        // NetworkSettingsShownOnTheNextStart, which expects the region set by ChangeRegion(2) to
        // show as "US".
        FreshGame.Start(typeof(ServicesTests).FullName, nameof(NetworkSettingsShownOnTheNextStart));
    }

    static void NetworkSettingsShownOnTheNextStart()
    {
        // keepSaves: true keeps the files written by the previous run, so the region and public
        // settings come from them.
        GameScene.Start(keepSaves: true);
        Assert.Equal("US", H_Network.singletone.RegionText.text);
        Assert.True(H_Network.singletone.ON_openpublic.activeSelf);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void GoldShopAnswersUnpaid()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        List<string> log = Logged();
        // Serializing the whole profile before and after lets a single string comparison show that
        // nothing in it changed.
        string before = JsonConvert.SerializeObject(SavesManager.Profile);

        NEW_UI_aditional.singletne.OnGoldClicked();
        StandIn.Frames(2);

        // The shop click is seen only through its analytics log line, which starts with
        // "[Analytics]I ShopFrom: ".
        Assert.Contains(log, line => line.StartsWith("[Analytics]I ShopFrom: "));
        Assert.False(ShopDialogNew.IsShopActive());
        Assert.Equal(before, JsonConvert.SerializeObject(SavesManager.Profile)); // no gold, no purchase, no DLC
        Assert.False(H_Core.DLC_LANDING || H_Core.DLC_CHINE || H_Core.DLC_TOWN);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void AnalyticsAndFreeGoldAdsStartWithTheGame()
    {
        if (FreshGame.Outside(this)) return;
        // Prepare rather than Start, so the PlayerPrefs can be set before this test loads scene 1
        // itself.
        GameScene.Prepare();
        List<string> log = Logged();
        PlayerPrefs.SetString("_current_academy_quest", "t_quest_0"); // a lesson left half done when the game closed
        PlayerPrefs.SetString("_current_academy_quest_step", "3");
        SceneManager.LoadScene(1);
        StandIn.Frames(120);

        // The report joins the quest id and its step with ", ", and the stored quest key is
        // emptied once reported.
        Assert.Contains("[Analytics]I QuestInterrupted: t_quest_0, 3", log);
        Assert.Equal("", PlayerPrefs.GetString("_current_academy_quest"));
        GameObject starter = Analytics.singletone.gameObject;
        Assert.True(Analytics.singletone.gamePlaySceneLoaded);
        Assert.NotNull(starter.GetComponent<FreeGoldAdsLogic>());
        Assert.Null(starter.GetComponent<ScriptsStarter>());  // its work done, it goes
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void NoFreeGoldAdsWhenTheRemoteCountIsZero()
    {
        if (FreshGame.Outside(this)) return;
        StandIn.Reset();
        // With the remote count at zero, the starter adds Analytics but no FreeGoldAdsLogic, and
        // it still removes itself.
        UnityRemoteSettings.freeGoldAdsCount = 0;
        var go = new GameObject("ScriptsStarter");
        go.AddComponent<ScriptsStarter>();
        StandIn.Frames(120);
        Assert.NotNull(go.GetComponent<Analytics>());
        Assert.Null(go.GetComponent<FreeGoldAdsLogic>());
        Assert.Null(go.GetComponent<ScriptsStarter>());
    }

    [Fact]
    public void WindowStackLocksTheMainScreenUntilTheLastWindowCloses()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        CanvasGroup main = H_Menu.singletone.UserMainUI.GetComponent<CanvasGroup>();
        H_Achieves achievements = H_Achieves.singletone;

        // Opening achievements makes the main screen's CanvasGroup non-interactable. A message
        // opened over it and then closed leaves the screen locked, and only closing achievements
        // unlocks it.
        Settings_mobile.singletone.onAchievementsButtonClicked();
        Assert.True(achievements.IsOpened());
        Assert.False(main.interactable);

        H_Network.singletone.TournInfoMsg();                 // a message over it, then its button
        Assert.True(H_Message.singletone.IsOpened());
        Assert.StartsWith("In a tournament", H_Message.singletone.MessageText.text);
        H_Message.singletone.Act_Btn_1();
        Assert.False(H_Message.singletone.IsOpened());
        Assert.True(achievements.IsOpened());
        Assert.False(main.interactable);

        achievements.Close();
        Assert.False(achievements.IsOpened());
        Assert.True(main.interactable);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void EscapeCancelsAGamepadBindingAndAPadButtonSetsIt()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Start();
        H_input input = H_input.singletone;
        int[] map = SavesManager.Instance.Settings.gamepadMap;
        int bound = map[1];

        // While slot 1 listens for a press, its title shows "?".
        input.Gamepad_ListenSet(1);
        Assert.Equal("?", input.Gamepad_Title[1].text);
        StandIn.Press(KeyCode.Escape);
        StandIn.Frame();
        // Escape puts the old binding's number back in the title and leaves map[1] unchanged.
        Assert.Equal(bound.ToString(), input.Gamepad_Title[1].text);
        Assert.Equal(bound, map[1]);
        Assert.True(input.Gamepad_Close.interactable);

        input.Gamepad_ListenSet(1);
        // Pad button 5 is stored as 5 in map[1] and shown in the title, and the first slot's
        // button is interactable again.
        StandIn.Press(KeyCode.Joystick1Button5);
        StandIn.Frames(2);
        Assert.Equal(5, map[1]);
        Assert.Equal("5", input.Gamepad_Title[1].text);
        Assert.True(input.Gamepad_Title[0].transform.parent.GetComponent<Button>().interactable);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void LoggedExceptionQuitsTheGameUnlessTheGuardIsOff()
    {
        if (FreshGame.Outside(this)) return;
        GameScene.Prepare();
        SceneManager.LoadScene(0);                           // the logo scene sets the guard up
        StandIn.Frame();
        List<string> log = Logged();

        // The log must hold exactly one line, so the UTCTime-level Out does not reach the Unity
        // log while the error does, tagged "[std]E ".
        Log.Out(Log.Lvl.UTCTime, "not logged");
        Log.OutError("an error");
        Assert.Equal(new[] { "[std]E an error" }, log);
        Assert.False(StandIn.Quit);

        // With the guard disabled, a logged exception does not set StandIn.Quit. Once it is
        // restored, the next exception does, and the log strings then include an "operatingSystem:
        // " entry.
        ExceptionsHandler.DisableCrashOnException();
        Debug.LogException(new InvalidOperationException("first"));
        Assert.False(StandIn.Quit);

        ExceptionsHandler.RestoreCrashOnException();
        Debug.LogException(new InvalidOperationException("second"));
        Assert.True(StandIn.Quit);
        Assert.Contains("operatingSystem: ", Log.GetLogStrings());
    }
}
