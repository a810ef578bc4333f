// Stand-in for the GenLib.Utils crash and telemetry reporter, which can't be had: an event is
// only written to the log.
namespace GenLib.Utils
{
    public static class CrashReporter
    {
        static readonly string LogSource = "CrashReporter";

        public static void TrackEvent(string name)
        {
            Logger.Info(LogSource, string.Format("Event: {0}", name));
        }
    }
}
