using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs: the cameras (a broadside's cinematic view and back, the first-person view by the wheel, the captain's view and
// the free camera) and the music (the map's track, then the open sea's).
public class CameraSoundTests
{
    static Ship Me => T_Core.MyShip;

    [Fact]
    public void ABroadsideCutsToAViewOfItsSideThenBackToTheSeaCamera()
    {
        // Outside runs this method again in a fresh copy of the game and returns true, so the body
        // below runs only in that copy.
        if (FreshGame.Outside(this)) return;
        ShipControlTests.AlongsideAPirate(20);              // the pirate off the right broadside
        GameObject.Find("H_Settings").SendMessage("SetCamCinemat", 100f); // the cinematic slider at its full
        NewControlling.singletone.OpenList();
        NewControlling.singletone.SelectAmunitionSlot(0);
        StandIn.Frames(1700);
        H_camera sea = H_camera.CurCamera;

        NewControlling.singletone.Manual_Shoot();
        // Only side views after the first four count, since the pirate lies off the right
        // broadside.
        Assert.Contains(H_camera.CurCamera.GetComponent<Camera>(), Me.LeftRightDamageCamera.Skip(4)); // a right side view
        Assert.True(Auto_camera.Rakurs);
        // The sea camera is off whole, its AudioListener too, while the side view shows.
        Assert.False(sea.enabled || sea.GetComponent<Camera>().enabled || sea.GetComponent<AudioListener>().enabled);
        // Each frame counts as 0.02 s, so a three-second cut is 3 / 0.02 = 150 frames; 5 more give
        // it room to switch back.
        StandIn.Frames((int)(NewControlling.CinematicSeconds / 0.02f) + 5);
        Assert.Same(sea, H_camera.CurCamera);                // for three seconds, then the sea camera again
        Assert.True(sea.enabled && sea.GetComponent<Camera>().enabled && sea.GetComponent<AudioListener>().enabled);
        Assert.False(Auto_camera.Rakurs);
        // Any exception the game logged during the run fails the test, even when every other
        // assert passed.
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void TheWheelZoomsIntoTheFirstPersonViewAndOutAgain()
    {
        if (FreshGame.Outside(this)) return;
        ShipControlTests.AlongsideAPirate(0);
        H_camera sea = H_camera.CurCamera;
        StandIn.Axes["Mouse ScrollWheel"] = 1f;             // the wheel rolled in past the nearest zoom
        StandIn.Frames(5);
        Assert.True(Auto_camera.FirstPerson);
        Assert.Same(Me.FirstPersonCampos, sea.Pan_As_Align_To_Object); // the camera on the ship's deck
        StandIn.Axes["Mouse ScrollWheel"] = -1f;            // and out again
        StandIn.Frames(5);
        Assert.False(Auto_camera.FirstPerson);
        Assert.Same(Auto_camera.singletone.transform, sea.Pan_As_Align_To_Object); // following the ship from above
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void TheCaptainsSkillsAndTheFreeCameraGiveTheSeaCameraBack()
    {
        if (FreshGame.Outside(this)) return;
        SeaTimeTests.OnTheMap();
        NEW_UI_aditional.singletne.Ship_Map_TimeGoStop();
        StandIn.Frames(30);
        H_camera sea = H_camera.CurCamera;
        ConfigPanel.Singleton.buttonsCONFIG[1].GetComponent<Button>().onClick.Invoke(); // the captain's skills
        Assert.Equal("CameraNPCship", H_camera.CurCamera.name);
        ConfigPanel.Singleton.BackBtnSelf.onClick.Invoke();
        Assert.Same(sea, H_camera.CurCamera);
        Assert.True(sea.enabled && sea.GetComponent<Camera>().enabled);

        StandIn.Press(KeyCode.C);                            // the free camera, then back
        StandIn.Frames(2);
        Assert.Equal("FreeCamera", H_camera.CurCamera.name);
        StandIn.Press(KeyCode.C);
        StandIn.Frames(2);
        Assert.Same(sea, H_camera.CurCamera);
        Assert.True(sea.enabled && sea.GetComponent<Camera>().enabled);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void TheMapPlaysOneOfItsTracksThenTheSeaItsOwn()
    {
        if (FreshGame.Outside(this)) return;
        SeaTimeTests.OnTheMap();
        // 400 frames are eight seconds at 0.02 s a frame, past the three-second delay and the
        // fade.
        StandIn.Frames(400);                                 // the music starts three seconds in, then fades in
        AudioSource[] tracks = H_Sound_Music.singletone.AllTracks;
        int[] playing = Enumerable.Range(0, tracks.Length).Where(i => tracks[i].isPlaying).ToArray();
        Assert.Single(playing);
        // Either of the map's two tracks may be picked, so both are accepted.
        Assert.Contains(playing[0], new[] { 2, 11 });
        // Compared to three decimals, as the fade ends on a float.
        Assert.Equal(SavesManager.Instance.Settings.musicVolume, tracks[playing[0]].volume, 3); // faded in to the setting

        NEW_UI_aditional.singletne.Ship_Map_TimeGoStop();    // out to sea: the map's track fades out and stops,
        StandIn.Frames(400);                                 // the open sea's plays
        Assert.False(NewGlobalMap.MapShowed);
        // The map's track must have stopped, not merely faded to silence; only track 0 plays.
        Assert.Equal(new[] { 0 }, Enumerable.Range(0, tracks.Length).Where(i => tracks[i].isPlaying));
        Assert.Empty(GameScene.Exceptions);
    }
}
