// A stand-in for MvvmLight (not served by the registry here), own code.
using System.Windows.Threading;

namespace GalaSoft.MvvmLight.Threading
{
    /// <summary>
    /// Keeps the UI thread's Dispatcher for code running on other threads.
    /// </summary>
    public static class DispatcherHelper
    {
        /// <summary>
        /// The Dispatcher of the thread that called Initialize; null before that.
        /// </summary>
        public static Dispatcher UIDispatcher { get; private set; }

        /// <summary>
        /// Keeps the calling (UI) thread's Dispatcher.
        /// </summary>
        public static void Initialize()
        {
            UIDispatcher = Dispatcher.CurrentDispatcher;
        }
    }
}
