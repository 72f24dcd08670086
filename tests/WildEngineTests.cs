/*
 * Tests a wildcard suggestion engine loaded from tab-separated "score, text" lines. Each engine is
 * initialized from a file path and again from the same file's bytes, and both must return the same
 * matches. WildChar marks where any text may appear: before a fragment, after it, or both. Matches
 * come back in descending score order, capped by a count and optionally bounded by a minimum and
 * maximum score.
 */
using System;
using System.IO;
using AutoSuggestEngine;
using Xunit;

namespace Tests
{
    public class WildEngineTests
    {
        private const string WildChar = "\x001A";

        internal static string WriteList(params string[] lines)
        {
            string filename = Path.GetTempFileName();
            File.WriteAllLines(filename, lines);
            return filename;
        }

        private static WildEngine[] EnginesFromFileAndBytes()
        {
            // Scores here are 10, 30, 20 and 5, so the ordering checks below can tell score order
            // apart from file order.
            string filename = WriteList("10\tpizza hut", "30\tnew york pizza", "20\tpizza express", "5\tpet shop");
            WildEngine fromFile = new WildEngine();
            WildEngine fromBytes = new WildEngine();
            Assert.True(fromFile.Initialize(filename));
            Assert.True(fromBytes.Initialize(File.ReadAllBytes(filename)));
            return new[] { fromFile, fromBytes };
        }

        [Fact]
        public void WildEngineMatchesPrefixesAndInsidesInScoreOrderUpToTheCap()
        {
            foreach (WildEngine engine in EnginesFromFileAndBytes())
            {
                // "pi" followed by WildChar is a prefix match. Pet shop fails it, and express (20)
                // ranks ahead of hut (10).
                Assert.Equal(new[] { "pizza express", "pizza hut" }, HashEngineTests.Texts(engine.GetMatches("pi" + WildChar, 5)));
                Assert.Equal(new[] { "new york pizza" }, HashEngineTests.Texts(engine.GetMatches(WildChar + " yo" + WildChar, 5)));
                // All three entries containing "pizza" match, but the cap of 2 keeps only the top
                // scores, 30 and 20.
                Assert.Equal(new[] { "new york pizza", "pizza express" }, HashEngineTests.Texts(engine.GetMatches(WildChar + "pizza" + WildChar, 2)));
                engine.UnInitialize();
                Assert.Empty(engine.GetMatches("pi" + WildChar, 5));
            }
        }

        [Fact]
        public void ScoreLimitsApplyWhereTheyAreNotMinusOne()
        {
            WildEngine engine = EnginesFromFileAndBytes()[0];

            // Minimum 10 and maximum 20 are both inclusive, so hut (10) and express (20) qualify,
            // while new york (30) and pet shop (5) do not.
            Assert.Equal(new[] { "pizza express", "pizza hut" }, HashEngineTests.Texts(engine.GetMatches(WildChar, 10, 10, 20)));
            // A minus-one minimum means no lower bound, so pet shop (5) joins hut (10) under the
            // maximum of 15.
            Assert.Equal(new[] { "pizza hut", "pet shop" }, HashEngineTests.Texts(engine.GetMatches(WildChar, 10, -1, 15)));
            Assert.Equal(new[] { "new york pizza" }, HashEngineTests.Texts(engine.GetMatches(WildChar, 10, 25, -1)));
        }

        [Fact]
        public void AMissingFileFailsAndTheEngineNeitherSavesNorRemoves()
        {
            WildEngine engine = new WildEngine();

            Assert.False(engine.Initialize("no such file.wild"));
            // An engine with no list loaded throws on Save, but RemoveEntry reports failure by
            // returning false.
            Assert.Throws<NotSupportedException>(() => engine.Save(Path.GetTempFileName()));
            Assert.False(engine.RemoveEntry("pizza hut"));
        }
    }
}
