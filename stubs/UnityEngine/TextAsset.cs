/* Stand-in for the engine's TextAsset: a text file asset; placeholders have empty text. */
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        string content = string.Empty;

        public TextAsset()
        {
        }

        public TextAsset(string text)
        {
            content = text ?? string.Empty;
        }

        public string text
        {
            get { return content; }
        }

        public byte[] bytes
        {
            get { return Encoding.UTF8.GetBytes(content); }
        }

        public override string ToString()
        {
            return content;
        }
    }
}
