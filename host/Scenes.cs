// The game's two scenes, built in code from the game's own components, as the Unity editor's scenes would hold them.
// Fields that the editor would have set are filled with blank placeholders (StandIn.Blank); the few that a job
// cannot run without are set by hand, each with a comment.
using UnityEngine;
using UnityEngine.UI;

static class Scenes
{
    // Scene 0: the logos, the terms of use, then the game scene.
    public static void BuildLogo()
    {
        var black = new GameObject("BlackScreen");
        black.AddComponent<Image>();
        var logo = new GameObject("Logo").AddComponent<H_logos>();
        logo.antibag = black.AddComponent<H_blackScreen>();   // the fade that H_logos drives
        logo.logos = new[] { new GameObject("Logo1") };        // one splash logo
        StandIn.Blank(logo);
    }

    // Scene 1: the game.
    public static void BuildGame()
    {
    }
}
