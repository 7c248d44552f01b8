// Stand-in for UnityEngine.AudioClip: no sound is decoded. A clip made from file bytes lasts the
// seconds given by a text line "length=<seconds>" in the file, else 1 second.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        internal AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        internal static AudioClip FromBytes(string name, byte[] data)
        {
            float seconds = 1f;
            var m = Regex.Match(Encoding.Latin1.GetString(data ?? new byte[0]), @"(?m)^length=([0-9]+(?:\.[0-9]+)?)");
            if (m.Success)
            {
                seconds = float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
            }
            return new AudioClip(name, seconds);
        }
    }
}
