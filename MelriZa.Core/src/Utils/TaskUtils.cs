/*
 * Gives an awaitable pause by blocking a thread-pool thread for the given milliseconds.
 */
using System.Threading;
using System.Threading.Tasks;

namespace MelriZa.Utils
{
    public static class TaskUtils
    {
        public static Task Suspension(int duration)
        {
            return Task.Run(() =>
            {
                Thread.Sleep(duration);
            });
        }
    }
}
