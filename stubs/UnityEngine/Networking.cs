// Stand-in for the namespace UnityEngine.Networking: the project imports it (DownloadAudio) but calls
// nothing from it, so it holds only UnityWebRequest with the URL it is made for.
namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        public UnityWebRequest(string url)
        {
            this.url = url;
        }

        public string url { get; set; }
    }
}
