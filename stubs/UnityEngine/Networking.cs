// Stand-in for the namespace UnityEngine.Networking: the project imports it (DownloadAudio) but calls
// nothing from it, so it holds only an empty UnityWebRequest to make the namespace exist.
namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
    }
}
