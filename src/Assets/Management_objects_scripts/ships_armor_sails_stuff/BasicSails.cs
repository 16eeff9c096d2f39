/*
 * Shows how far the sails are set by scrolling the cloth renderer's main and detail textures
 * vertically, with the input clamped to at least 0.1.
 */
using UnityEngine;

public class BasicSails : SailsController {
    public Renderer ParusesModel;
    public Renderer ParusesModelCloth;
    public Renderer ParusesRenderer => ParusesModelCloth;

    public override void SetSails(float yOffset) {
        if(yOffset < 0.1f) {
            yOffset = 0.1f;
        }

        if(ParusesRenderer) {
            // Offset is 0 at 1 and shifts down as the value drops, e.g. 0.1 gives 0.085 - 0.85 =
            // -0.765.
            Vector2 parusOffset = new Vector2(0, yOffset * 0.85f - 0.85f);
            ParusesRenderer.material.SetTextureOffset("_MainTex", parusOffset);
            ParusesRenderer.material.SetTextureOffset("_DetailAlbedoMap", parusOffset);
        }
    }
}
