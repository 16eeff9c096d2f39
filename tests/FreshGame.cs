using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;

// A game process's statics start fresh, and the game scene is loaded once a process: a test that runs the game scene
// runs in a fresh copy of the game's assemblies, as a new start of the program would.
class FreshGame : AssemblyLoadContext
{
    /// <summary>
    /// Only these assemblies load again in each copy; any other name falls through to the default
    /// context and is shared.
    /// </summary>
    static readonly string[] Fresh = { "Assembly-CSharp", "Stubs", "Host", "Tests" };
    readonly string dir = Path.GetDirectoryName(typeof(FreshGame).Assembly.Location);

    FreshGame() : base(isCollectible: true) { }

    /// <summary>
    /// Returning null hands the name to the default context.
    /// </summary>
    protected override Assembly Load(AssemblyName name) =>
        Array.IndexOf(Fresh, name.Name) >= 0 ? LoadFromAssemblyPath(Path.Combine(dir, name.Name + ".dll")) : null;

    // In the test's own copy: runs the calling test method again in a fresh copy and returns true. In a fresh copy: false.
    public static bool Outside(object test, [CallerMemberName] string method = null)
    {
        // In a fresh copy this assembly belongs to a FreshGame context, not Default.
        if (GetLoadContext(typeof(FreshGame).Assembly) != Default) return false;
        Start(test.GetType().FullName, method);
        return true;
    }

    // Runs a static or instance method of a test class in a fresh copy of the game.
    public static void Start(string type, string method)
    {
        var context = new FreshGame();
        try
        {
            // The test assembly is loaded again here, so the types found see this copy's fresh
            // statics.
            Type t = context.LoadFromAssemblyPath(typeof(FreshGame).Assembly.Location).GetType(type);
            MethodInfo m = t.GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
            // Instance methods run on a new test object made in the fresh copy, which needs a
            // parameterless constructor.
            m.Invoke(m.IsStatic ? null : Activator.CreateInstance(t), null);
        }
        catch (TargetInvocationException e)
        {
            // Rethrows the test's own exception with its stack, so the failed assert shows instead
            // of the reflection wrapper.
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        finally
        {
            // The copy is unloaded even when the test fails.
            context.Unload();
        }
    }
}
