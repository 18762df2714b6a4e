/* Stand-in for NGUI's UILabel: a widget that keeps its text. The printed size is worked out from
   the text alone, half the font size wide per character of the longest line and one font size
   high per line. */
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] string mText = string.Empty;
    const int FontSize = 16;

    public string text
    {
        get { return mText; }
        set { mText = value ?? string.Empty; }
    }

    public Vector2 printedSize
    {
        get
        {
            if (mText.Length == 0)
            {
                return new Vector2(0f, 0f);
            }
            string[] lines = mText.Split('\n');
            int longest = 0;
            for (int i = 0; i < lines.Length; ++i)
            {
                longest = Mathf.Max(longest, lines[i].Length);
            }
            return new Vector2(longest * FontSize * 0.5f, lines.Length * FontSize);
        }
    }
}
