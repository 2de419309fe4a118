using System;

namespace Global.Utilities
{
    public static class AttemptMakerHelper
    {
        /// <summary>
        /// Runs the action up to attempts times, until it returns without throwing; each failure
        /// but the last goes to onError, and the last one is thrown.
        /// </summary>
        public static void AttemptAction(Action action, Action<Exception> onError, int attempts)
        {
            for (var attempt = 1; ; attempt++)
            {
                try
                {
                    action();
                    return;
                }
                catch (Exception e) when (attempt < attempts)
                {
                    onError?.Invoke(e);
                }
            }
        }
    }
}
