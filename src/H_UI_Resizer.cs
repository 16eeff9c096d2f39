using UnityEngine;

// Holds the UI cameras and canvas; the UI size from the settings is the UI cameras' distance to the canvas.
public class H_UI_Resizer : MonoBehaviour
{
    public static H_UI_Resizer singletone;
    // Stereo 3D: the first eye camera takes the pointer.
    public static bool DefaultCamAction = true;

    public Camera CameraUI;
    public Camera CameraUI_3D;
    public Canvas Canvas;

    void Awake()
    {
        singletone = this;
    }

    public void CallFixedUpdate()
    {
        // UISize becomes the z offset. Both UI cameras take the same value, so the 2D and 3D views
        // stay aligned.
        Vector3 position = new Vector3(0f, 0f, SavesManager.Instance.Settings.UISize);
        CameraUI.transform.localPosition = position;
        CameraUI_3D.transform.localPosition = position;
    }
}
