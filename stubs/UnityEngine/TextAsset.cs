// Stand-in of the Unity engine's TextAsset for running the game's scripts off the engine.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset() : this("") { }
        public TextAsset(string text)
        {
            this.text = text ?? "";
            data = Encoding.UTF8.GetBytes(this.text);
        }
        public TextAsset(byte[] bytes)
        {
            data = bytes ?? new byte[0];
            int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0; // UTF-8 byte order mark
            text = Encoding.UTF8.GetString(data, skip, data.Length - skip);
        }

        public string text { get; private set; }
        public byte[] bytes { get { return (byte[])data.Clone(); } }

        public override string ToString() { return text; }
    }
}
