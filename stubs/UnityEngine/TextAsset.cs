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

        internal TextAsset(string text)
        {
            content = text;
        }

        public string text
        {
            get { return content; }
        }
    }
}
