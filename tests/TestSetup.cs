using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The game keeps its state in statics, as Unity games do: the tests run one at a time, with their saves in a
// folder of their own.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestSetup
{
    /// <summary>
    /// Runs before any test, so the game's data folder is set before the game first reads it.
    /// </summary>
    [ModuleInitializer]
    internal static void Init()
    {
        // The process id keeps two test runs at the same time from sharing one save folder.
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "pirates-tests-" + Environment.ProcessId));
    }
}
