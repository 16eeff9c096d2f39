using System.Linq;
using UnityEngine;
using Xunit;

// Jobs: the player's ship control buttons at sea (sails, rudder, spyglass, ammunition) and the broadside shot.
public class ShipControlTests
{
    static Ship Me => T_Core.MyShip;
    static NewControlling Controls => NewControlling.singletone;
    /// <summary>
    /// Heavy balls in the ship's hold.
    /// </summary>
    static int Balls => SavesManager.Profile.GetTowarCountUNIVERSAL(SeaTimeTests.Item("AmmoB02"));

    // The fight panel's buttons, each its icon's holder: shoot, ammunition, sails.
    static void Press(Component icon) => icon.transform.parent.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

    // A kind of balls of the list the ammunition button opened.
    static void Choose(int i) => Controls.AmunList[i].GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

    // At sea against the pirate patrol, the first cannons fitted and that many heavy balls in the hold. Sailing needs
    // physics: a pirate is put where the approach would have brought it, close off the right broadside.
    internal static Ship AlongsideAPirate(int balls)
    {
        SaveDataProfile p = SeaTimeTests.OnTheMap("Cannons01");
        if (balls != Balls) p.AddTovarUNIVERSAL(SeaTimeTests.Item("AmmoB02"), balls - Balls); // the kit's made up or taken
        SeaTimeTests.Hours(1);
        Events.Singletone.FightBarAct(0);
        StandIn.Frames(60);
        Ship enemy = Ship.ShipsArray.First(s => s != Me);
        // Half a unit out along the right broadside's aim, within its reach of 2 (asserted below),
        // so the right cannons have a target.
        enemy.transform.position = Me.Telegraph_RIGHT.transform.position + Me.Telegraph_RIGHT.transform.forward * 0.5f;
        return enemy;
    }

    [Fact]
    public void SailsRudderSpyglassAndAmmunitionButtons()
    {
        if (FreshGame.Outside(this)) return;
        AlongsideAPirate(20);

        Press(Controls.SpeedToggle_Icon);                    // full sail, as the sea starts, to none
        Assert.Equal(0f, Me.Ship_TargetSpeed);
        Press(Controls.SpeedToggle_Icon);
        Assert.Equal(0.5f, Me.Ship_TargetSpeed);
        Press(Controls.SpeedToggle_Icon);
        Assert.Equal(1f, Me.Ship_TargetSpeed);

        float step = 2f * Time.deltaTime;                    // the wheel turns two lengths a second
        Controls.Rot_LEFT();
        // Compared to four decimals, since the step depends on the frame's deltaTime.
        Assert.Equal(-step, Me.Ship_RotationChange, 4);
        Controls.Rot_STOP();
        Assert.Equal(0f, Me.Ship_RotationChange, 4);
        Controls.Rot_RIGHT();
        Assert.Equal(step, Me.Ship_RotationChange, 4);
        // Stop clears both the sails and the rudder.
        Controls.Toggle_Speed_Stop();
        Assert.Equal(0f, Me.Ship_TargetSpeed);
        Assert.Equal(0f, Me.Ship_RotationChange);

        Controls.Zoom_Btn_Act();
        Assert.True(NewControlling.zoom);

        SavesManager.Profile.AddTovarUNIVERSAL(SeaTimeTests.Item("AmmoK02"), 10);
        Press(Controls.SelectedAmunIcon);                    // the hold's other balls offered: the chain shot chosen
        Assert.Equal("10", Controls.AmunList_text[0].text);
        Choose(0);
        Assert.Equal("AmmoK02", NewControlling.SelectedAmunition._ID);
        Press(Controls.SelectedAmunIcon);                    // then the heavy balls again
        Assert.Equal("20", Controls.AmunList_text[0].text);
        Choose(0);
        Assert.False(Controls.AmunList_group.activeSelf);
        Assert.Equal("AmmoB02", NewControlling.SelectedAmunition._ID);
        Assert.Equal(2f, Me.Telegraph_RIGHT.Radius);         // the cannons' reach with the balls'
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void ABroadsideSpendsItsBallsCountsThemAndReloads()
    {
        if (FreshGame.Outside(this)) return;
        Ship enemy = AlongsideAPirate(20);
        Controls.OpenList();
        Controls.SelectAmunitionSlot(0);
        StandIn.Frames(1700);                                // a slow reload with a small crew, then aimed

        Press(Controls.CANON_SHOOT_BUTTON_ICON);
        Assert.Equal(2, SavesManager.Statictics.canonballsShoot.Get()); // a ball a cannon of the first pair
        Assert.Equal(0f, Me.AUTO_reload_right);              // reloading again
        Assert.Equal(20, Balls);                             // the balls leave the hold as the guns fire
        StandIn.Frames(120);
        Assert.Equal(20 - 2, Balls);
        // 250 is the pirate's hull at the start (see the next test). However many balls hit, the
        // loss is a multiple of 10.
        Assert.Equal(0, (250 - enemy.case_HP.Get()) % 10);   // each ball that hit took 10 from the hull
        Controls.Manual_Shoot();                             // not reloaded: no shot
        Assert.Equal(2, SavesManager.Statictics.canonballsShoot.Get());
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void AHittingBallDamagesItsTargetWhenItArrives()
    {
        if (FreshGame.Outside(this)) return;
        // No balls in the hold, so no volley of the ship's own adds damage. Only the ball made
        // here can hit.
        Ship enemy = AlongsideAPirate(0);
        // A ball of a volley whose precision roll hit (FillCanonBalls): it flies by itself and its own Update hits.
        CanonBall ball = Object.Instantiate(T_Core.MySelf.AllSnarTypeList[0], Me.transform.position, Quaternion.identity).GetComponent<CanonBall>();
        ball.Owner = Me;
        ball.CanonTovar = TowarListLoad.singletone.Tovars[SeaTimeTests.Item("AmmoB02")];
        ball.FlyTo = enemy.MyShootTargets.GetChild(0);
        ball.target = enemy.gameObject;
        ball.targetAsShip = enemy;
        ball.gameObject.SetActive(true);

        // Sixty frames for the ball to reach its target.
        StandIn.Frames(60);
        Assert.Equal(250 - 10, enemy.case_HP.Get());
        Assert.Same(Me, enemy.lastHitedBy);
        Assert.Empty(GameScene.Exceptions);
    }

    [Fact]
    public void WithNoBallsInTheHoldTheCannonsStaySilent()
    {
        if (FreshGame.Outside(this)) return;
        AlongsideAPirate(0);
        // An empty hold leaves nothing to select.
        Controls.SetAmunitionIfEmpty();
        Assert.Null(NewControlling.SelectedAmunition);
        StandIn.Frames(1700);

        Controls.Manual_Shoot();
        Assert.Equal(0, SavesManager.Statictics.canonballsShoot.Get());
        Assert.True(Me.AUTO_reload_right > 20f);             // still loaded
        Assert.Empty(GameScene.Exceptions);
    }
}
