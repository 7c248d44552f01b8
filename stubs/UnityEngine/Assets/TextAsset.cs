// Stand-in for UnityEngine.TextAsset: a named text asset.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() : this("") { }

        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }
}
