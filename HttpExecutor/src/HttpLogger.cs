/*
 * Writes a message to the NLog logger at Info level, prefixed with an object id, e.g. "5: text".
 */
using System.ServiceModel;
using NLog;

namespace HttpExecutor
{
    public sealed class HttpLogger
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        public void Write(int objectId, string message)
        {
            _logger.Info("{0}: {1}", objectId, message);
        }
    }
}
