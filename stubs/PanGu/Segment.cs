// Stand-in for the PanGu Chinese word segmenter: Segment.DoSegment splits a text into words.
// Runs of letters/digits form one word each; a run of CJK ideographs yields its overlapping
// two-character pieces (bigrams), or the single character when the run is one character long.
using System.Collections.Generic;
using System.Text;

namespace PanGu
{
    /// <summary>One word found by the segmenter.</summary>
    public class WordInfo
    {
        public WordInfo(string word, int position)
        {
            Word = word;
            Position = position;
        }

        /// <summary>The word's text.</summary>
        public string Word { get; private set; }

        /// <summary>Index of the word's first character in the segmented text.</summary>
        public int Position { get; private set; }

        public override string ToString()
        {
            return Word;
        }
    }

    public class Segment
    {
        public ICollection<WordInfo> DoSegment(string text)
        {
            List<WordInfo> words = new List<WordInfo>();
            if (string.IsNullOrEmpty(text)) return words;

            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (IsCjk(c))
                {
                    int start = i;
                    while (i < text.Length && IsCjk(text[i])) i++;
                    AddCjkRun(words, text.Substring(start, i - start), start);
                }
                else if (char.IsLetterOrDigit(c))
                {
                    int start = i;
                    StringBuilder sb = new StringBuilder();
                    while (i < text.Length && char.IsLetterOrDigit(text[i]) && !IsCjk(text[i]))
                    {
                        sb.Append(text[i]);
                        i++;
                    }
                    words.Add(new WordInfo(sb.ToString(), start));
                }
                else
                {
                    i++;
                }
            }
            return words;
        }

        private static void AddCjkRun(List<WordInfo> words, string run, int start)
        {
            if (run.Length == 1)
            {
                words.Add(new WordInfo(run, start));
                return;
            }
            for (int k = 0; k + 1 < run.Length; k++)
                words.Add(new WordInfo(run.Substring(k, 2), start + k));
        }

        private static bool IsCjk(char c)
        {
            return (c >= '\u4E00' && c <= '\u9FFF')   // CJK Unified Ideographs
                || (c >= '\u3400' && c <= '\u4DBF')   // Extension A
                || (c >= '\uF900' && c <= '\uFAFF');  // Compatibility Ideographs
        }
    }
}
