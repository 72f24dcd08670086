/*
 * Tests the hash dictionary engine. A tab-separated list of weights and texts is encoded into a
 * .hash file, which is then loaded from a path or from bytes. Queries must end with the wildcard
 * character: text followed by it matches a prefix, and a wildcard at both ends matches text
 * anywhere inside an entry. The tests also cover inserting, removing, saving and unloading, and
 * how the extraction and history caps set when encoding limit the results.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AutoSuggestEngine;
using Xunit;

namespace Tests
{
    public class HashEngineTests
    {
        /// <summary>
        /// Every query to the engine has to end with this character; one at the start as well turns
        /// the query into an infix search.
        /// </summary>
        private const string WildChar = "\x001A";

        /// <summary>
        /// Writes the lines to a new temporary file, encodes it beside the list and returns the
        /// dictionary's path.
        /// </summary>
        internal static string EncodeList(string[] lines, int maxKeyLength, int maxExtractions, int maxHistory)
        {
            string filename = WildEngineTests.WriteList(lines);
            new HashEngine().Encode(filename, Path.GetDirectoryName(filename), maxKeyLength, maxExtractions, maxHistory);
            // Encode writes the dictionary under the list's own name with a .hash extension, into
            // the folder it is given.
            return Path.ChangeExtension(filename, ".hash");
        }

        internal static List<string> Texts(List<AutoMatch> matches)
        {
            return matches.ConvertAll(m => m.Text);
        }

        [Fact]
        public void EncodeWritesADictionaryIntoTheOutputFolderAndRejectsALineWithoutOneTab()
        {
            string[] lines = { "50\tpizza hut", "90\tnew york pizza", "70\tpet shop" };
            string filename = WildEngineTests.WriteList(lines);
            string outputDir = Directory.CreateTempSubdirectory().FullName;
            new HashEngine().Encode(filename, outputDir, 2, 10, 10);
            HashEngine engine = new HashEngine();

            // Encoding leaves the source list unchanged.
            Assert.Equal(lines, File.ReadAllLines(filename));
            Assert.True(engine.Initialize(Path.Combine(outputDir, Path.GetFileNameWithoutExtension(filename) + ".hash")));
            Assert.Equal(new[] { "pizza hut" }, Texts(engine.GetMatches("piz" + WildChar, 5)));
            // "pi" occurs inside two of the entries, which come back by weight: 90 before 50. "pet
            // shop" has no "pi" in it.
            Assert.Equal(new[] { "new york pizza", "pizza hut" }, Texts(engine.GetMatches(WildChar + "pi" + WildChar, 5)));
            // The line uses a space instead of a tab, so Encode rejects it with a plain Exception.
            Assert.Throws<Exception>(() => EncodeList(new[] { "50 pizza hut" }, 2, 10, 10));
        }

        [Fact]
        public void EngineInsertsRemovesSavesAndUnInitializes()
        {
            HashEngine engine = new HashEngine();
            Assert.True(engine.Initialize(File.ReadAllBytes(EncodeList(new[] { "50\tpizza hut" }, 2, 10, 10))));

            engine.InsertElement("pet shop", 0);
            Assert.True(engine.RemoveEntry("pizza hut"));
            string saved = Path.GetTempFileName();
            engine.Save(saved);
            engine.UnInitialize();
            // After UnInitialize the engine answers queries with an empty list rather than
            // throwing.
            Assert.Empty(engine.GetMatches("p" + WildChar, 5));

            Assert.True(engine.Initialize(saved));
            Assert.Equal(new[] { "pet shop" }, Texts(engine.GetMatches("p" + WildChar, 5)));
            Assert.Equal(new[] { "pet shop" }, Texts(engine.GetMatches(WildChar + "shop" + WildChar, 5)));
            // A missing file makes Initialize return false instead of throwing.
            Assert.False(engine.Initialize("no such file.hash"));
        }

        [Fact]
        public void QueriesNeedTheTrailingWildcardAndNoMoreThanTheExtractionCap()
        {
            HashEngine engine = new HashEngine();
            engine.Initialize(EncodeList(new[] { "50\tpizza hut" }, 2, 3, 10));

            Assert.Equal("Incorrect query format", Assert.Throws<Exception>(() => engine.GetMatches("pi", 3)).Message);
            // The extraction cap was encoded as 3, so asking for 4 results throws even though the
            // dictionary holds only one entry.
            Assert.Equal("Too many matches requested", Assert.Throws<Exception>(() => engine.GetMatches("pi" + WildChar, 4)).Message);
        }

        [Fact]
        public void ShortKeysKeepTheExtractionCapAndFullLengthKeysTheHistoryCap()
        {
            HashEngine engine = new HashEngine();
            // Key length 1, extraction cap 2 and history cap 3; the weights 9, 8, 7 and 6 make pd
            // the lightest entry.
            engine.Initialize(EncodeList(new[] { "9\tpa", "8\tpb", "7\tpc", "6\tpd" }, 1, 2, 3));

            // The empty key is shorter than the key length, so it keeps only the 2 heaviest
            // entries allowed by the extraction cap.
            Assert.Equal(new[] { "pa", "pb" }, Texts(engine.GetMatches(WildChar, 2)));
            Assert.Equal(new[] { "pc" }, Texts(engine.GetMatches("pc" + WildChar, 2)));
            // The full-length key "p" keeps 3 entries by the history cap, so pd, the fourth, is
            // found by neither query.
            Assert.Empty(engine.GetMatches("pd" + WildChar, 2));
        }

        [Fact]
        public void InsertElementPutsTheEntryFirstOnceAndDropsTheLastPastTheCap()
        {
            HashEngine engine = new HashEngine();
            engine.Initialize(EncodeList(new[] { "9\tpa", "8\tpb", "7\tpc" }, 2, 3, 3));

            // Inserting an entry that is already present moves it to the front without adding a
            // second copy.
            engine.InsertElement("pb", 0);
            Assert.Equal(new[] { "pb", "pa", "pc" }, Texts(engine.GetMatches("p" + WildChar, 3)));
            engine.InsertElement("pd", 0);
            // The history cap is 3, so the new "pd" pushes out "pc", the last entry.
            Assert.Equal(new[] { "pd", "pb", "pa" }, Texts(engine.GetMatches("p" + WildChar, 3)));
        }
    }
}
