/*
 * Process exit codes that Main casts to int and returns; UnknownError (-1) is what Main returns
 * when startup throws.
 */
using System.Reflection;

namespace Torrimex.Navsuite
{
    [Obfuscation(Feature = "renaming")]
    public enum NavsuiteExitCodes
    {
        Normal = 0,
        UnknownError = -1,
        Uninitialized = -2,
        PowerDown = -3,
        Restart = -4,
        ForcedEndProcess = 1,
        LoadChartManager = 2,
    }
}
