/*
 * Pairs a suggestion's text with its score; CompareTo orders higher scores first when sorted.
 */
namespace AutoSuggestEngine
{
    using System;

    public class AutoMatch : IComparable<AutoMatch>
    {
        public int Score;
        public string Text;

        public int CompareTo(AutoMatch am)
        {
            return am.Score.CompareTo(this.Score);
        }
    }
}
