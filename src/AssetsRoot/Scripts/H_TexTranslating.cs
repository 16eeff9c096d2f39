/*
 * Scrolls the main texture offset by Speed per second, on this renderer's own material copy.
 */
using UnityEngine;

public class H_TexTranslating : MonoBehaviour {
    public Vector2 Speed;
    Vector2 Offsetter;
    Material MyMtrl;

    void Awake() {

        Offsetter = new Vector2(0f, 0f);
        MyMtrl = GetComponent<Renderer>().material;

        MyMtrl.SetTextureOffset("_MainTex", Offsetter);

    }

    void Update() {
        Offsetter += Time.deltaTime * Speed;

        // A component that goes past ±1 is pulled back by one, so the offset stays bounded.
        if (Offsetter.y > 1.0) {
            Offsetter.y -= 1;
        } else if (Offsetter.y < -1.0) {
            Offsetter.y += 1;
        }

        if (Offsetter.x > 1.0) {
            Offsetter.x -= 1;
        } else if (Offsetter.x < -1.0) {
            Offsetter.x += 1;
        }

        MyMtrl.SetTextureOffset("_MainTex", Offsetter);
    }
}
