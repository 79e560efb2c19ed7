// Stand-in for the engine's UnityEngine.Ping: a real ICMP echo to the address given (a dotted IP); isDone and time
// (round trip in milliseconds, -1 until done) report it. An address that is no IP, or a host that does not answer,
// never completes, as in the engine. isDone waits a few milliseconds of wall time for a pending answer.
using System;
using System.Net;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed partial class Ping
    {
        private readonly Task<int> task;

        public Ping(string address)
        {
            IPAddress parsed;
            if (IPAddress.TryParse(address, out parsed))
            {
                task = Send(parsed);
            }
        }

        private static async Task<int> Send(IPAddress address)
        {
            using (var sender = new System.Net.NetworkInformation.Ping())
            {
                var reply = await sender.SendPingAsync(address, 4000).ConfigureAwait(false);
                return reply.Status == System.Net.NetworkInformation.IPStatus.Success ? (int)reply.RoundtripTime : -1;
            }
        }

        public bool isDone
        {
            get
            {
                if (task == null)
                {
                    return false;
                }
                try
                {
                    task.Wait(Networking.UnityWebRequest.pollWaitMilliseconds);
                }
                catch (AggregateException)
                {
                    return false;
                }
                return task.IsCompletedSuccessfully && task.Result >= 0;
            }
        }

        public int time => isDone ? task.Result : -1;

        public void DestroyPing()
        {
        }
    }
}
