// Keyboard actions: index into SaveDataSettings.keys (defaults in SaveDataSettings.defaultKeys).
// 0-9 have a second key at +10; from 20 on every action has two keys (index and index + 1).
// 22-29 are the camera arrows that H_camera reads by number.
public enum B12_Intup_Type
{
    FULL_MOVE = 0,      // W / Keypad8
    BEZ_HOD = 1,        // S / Keypad5
    LEFT = 2,           // A / Keypad4
    RIGHT = 3,          // D / Keypad6
    SHOOT = 4,          // Space / Return
    SM_BAL = 5,         // Tab / Backspace
    ANGLE_INC = 6,      // E / PageUp
    ANGLE_DEC = 7,      // Q / PageDown
    JOURNAL = 8,        // J / I
    MAP = 9,            // M / L
    ZOOM = 20,          // LeftControl, RightControl
    ART_1 = 30,         // 1
    ART_2 = 32,         // 2
    ART_3 = 34,         // 3
    ART_4 = 36,         // 4
    GUI_MY_STATS = 38,  // BackQuote
    SLOWMO = 40,        // B
    FREE_CAM = 42       // C
}
