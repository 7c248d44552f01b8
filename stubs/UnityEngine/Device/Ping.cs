// Stand-in for UnityEngine.Ping: an ICMP echo to an address, answered asynchronously by
// System.Net.NetworkInformation.Ping. time is the round trip in ms once done, -1 if it failed.
using System.Net.NetworkInformation;

namespace UnityEngine
{
    public sealed class Ping
    {
        readonly string address;
        volatile bool done;
        int roundTrip = -1;

        public Ping(string address)
        {
            this.address = address;
            var sender = new System.Net.NetworkInformation.Ping();
            sender.SendPingAsync(address, 4000).ContinueWith(task =>
            {
                if (task.Status == System.Threading.Tasks.TaskStatus.RanToCompletion && task.Result.Status == IPStatus.Success)
                    roundTrip = (int)task.Result.RoundtripTime;
                sender.Dispose();
                done = true;
            });
        }

        public string ip
        {
            get { return address; }
        }

        public bool isDone
        {
            get { return done; }
        }

        public int time
        {
            get { return done ? roundTrip : -1; }
        }
    }
}
