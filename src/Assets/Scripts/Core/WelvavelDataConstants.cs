using UnityEngine;

/// <summary>
/// Both versions are 2: the current save version is the first with a hash check.
/// </summary>
public class WelvavelDataConstants : MonoBehaviour
{
    /// <summary>
    /// Самая новая версия сохранения
    /// </summary>
    public const int SAVEDATA_CURRENT_VERSION = 2;
    /// <summary>
    /// С какой версии сохранения нужно вычислять хэш-код для проверки валидности сохранения
    /// </summary>
    public const int SAVEDATA_VERSION_WITH_CHECK_HASH = 2;
}
