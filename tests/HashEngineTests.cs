using System;
using System.Collections.Generic;
using System.IO;
using AutoSuggestEngine;
using Xunit;

namespace Tests
{
    public class HashEngineTests
    {
        private const string WildChar = "\x001A";

        /// <summary>
        /// Writes the lines to a new temporary file and encodes it in place.
        /// </summary>
        internal static string EncodeList(string[] lines, int maxKeyLength, int maxExtractions, int maxHistory)
        {
            string filename = Path.GetTempFileName();
            File.WriteAllLines(filename, lines);
            new HashEngine().Encode(filename, Path.GetDirectoryName(filename), maxKeyLength, maxExtractions, maxHistory);
            return filename;
        }

        private static List<string> Texts(List<AutoMatch> matches)
        {
            return matches.ConvertAll(m => m.Text);
        }

        [Fact]
        public void EncodedListAnswersPrefixAndInfixQueries()
        {
            string filename = EncodeList(new[] { "50\tpizza hut", "90\tnew york pizza", "70\tpet shop" }, 2, 10, 10);
            HashEngine engine = new HashEngine();

            Assert.True(engine.Initialize(filename));
            Assert.Equal(new[] { "pizza hut" }, Texts(engine.GetMatches("piz" + WildChar, 5)));
            Assert.Equal(new[] { "new york pizza", "pizza hut" }, Texts(engine.GetMatches(WildChar + "pi" + WildChar, 5)));
        }
    }
}
