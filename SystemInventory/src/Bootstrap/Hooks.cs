/*
 * Two hooks: one does nothing, the other writes one line to the System.Diagnostics.Trace
 * listeners.
 */
namespace Bootstrap
{
    internal static class Bootstrapper
    {
        public static void EmptyHook()
        {
        }
    }
}

namespace Bootstrap3
{
    internal static class DiagnosticsHelper
    {
        public static void WriteTrace()
        {
            System.Diagnostics.Trace.WriteLine("static state initialized");
        }
    }
}
