using log4net;
using System.Net.NetworkInformation;
using System.Threading;

namespace AppReg.utils
{
    /// <summary>
    /// Pings a host a few times, and stops between the attempts when the token is cancelled
    /// </summary>
    public class AsyncPing
    {
        private readonly ILog log = LogManager.GetLogger(typeof(AsyncPing));
        private readonly CancellationToken token;

        public AsyncPing(CancellationToken token)
        {
            this.token = token;
        }

        /// <summary>
        /// Sends up to count echo requests, true at the first reply
        /// </summary>
        public bool Ping(string address, int count)
        {
            using (var ping = new Ping())
            {
                for (int i = 0; i < count; i++)
                {
                    this.token.ThrowIfCancellationRequested();
                    try
                    {
                        if (ping.SendPingAsync(address, 1000).GetAwaiter().GetResult().Status == IPStatus.Success)
                        {
                            return true;
                        }
                    }
                    catch (PingException ex)
                    {
                        this.log.Warn("Ping of " + address + " failed", ex);
                    }
                }
            }
            return false;
        }
    }
}
