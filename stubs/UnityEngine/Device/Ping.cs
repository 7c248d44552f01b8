// Stand-in for UnityEngine.Ping: the project reads only ip, the address the ping was made for.
namespace UnityEngine
{
    public sealed class Ping
    {
        readonly string address;

        public Ping(string address)
        {
            this.address = address;
        }

        public string ip
        {
            get { return address; }
        }
    }
}
