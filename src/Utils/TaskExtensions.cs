using System.Threading.Tasks;
using GenLib.Utils;

namespace WeighbridgeModule.Utils
{
    internal static class TaskExtensions
    {
        static readonly string LogSource = "TaskExtensions";

        /// <summary>
        /// Lets the task run on unawaited; a fault is logged.
        /// </summary>
        public static void FireAndForget(this Task task)
        {
            task.ContinueWith(t => Logger.Error(LogSource, t.Exception.ToString()), TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
