/*
 * Quits the application when Unity reports an exception, unless that has been switched off. Init
 * hooks HandleExceptions into Unity's log stream, and the two public methods set or clear the
 * shared static flag it checks.
 */
using UnityEngine;

/// <summary>
/// Класс, предотвращающий сохранение игры сразу после возникновения ошибки
/// </summary>
public class ExceptionsHandler
{
    private static bool isInited = false;
    private static bool isCrashOnExceptionDisabled = false;

    private static void HandleExceptions(string condition, string stackTrace, LogType type)
    {
        // Only LogType.Exception counts. The handler's own Log.OutError calls go out through
        // Debug.LogError as LogType.Error, so they don't re-enter this branch.
        if (type == LogType.Exception && !isCrashOnExceptionDisabled)
        {
            Log.OutError("Exception has been thrown. This can cause saving problems, so game will now exit!");
            Log.OutError(condition + "\n" + stackTrace);
            Application.Quit();
        }
    }

    /// <summary>
    /// Запрещает выключать игру при возникновении ошибок
    /// </summary>
    public static void DisableCrashOnException()
    {
        isCrashOnExceptionDisabled = true;
        Log.Out(Log.Lvl.ExceptionHandler, "Enabled");
    }

    public static void RestoreCrashOnException()
    {
        isCrashOnExceptionDisabled = false;
        Log.Out(Log.Lvl.ExceptionHandler, "Disabled");
    }

    internal static void Init()
    {
        // The guard keeps the handler from being subscribed twice, which would make it run twice
        // per exception.
        if (isInited) return;
        Log.Out(Log.Lvl.ExceptionHandler, "Initialized");
        isInited = true;
        Application.logMessageReceived += HandleExceptions;
    }
}
