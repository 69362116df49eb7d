using System.Threading;

namespace Zennotia.MMSInterop
{
    /// <summary>
    /// Module-level helpers of the command classes.
    /// </summary>
    internal static class Module1
    {
        /// <summary>Blocks the calling thread for the given milliseconds.</summary>
        public static void Sleep(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }
    }
}
