/*
 * Tests the dictionary manager together with the interleave strategy, both used as shared
 * singletons and set up once by the fixture. The tests run in one collection that never runs in
 * parallel, because each of them queries and changes the same loaded dictionaries and the same
 * files in data/. Any test that replaces or clears a dictionary restores it, either by reloading
 * it from its file or by resetting the recent searches through RememberOnly. The expected
 * suggestions carry a two-digit tag. The second digit is the source: 0 recent, 1 business
 * category, 2 popular business, 3 web query, 4 favourites. The first digit is 1 for a backoff
 * match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using AutoSuggestEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the engine as the client does, once per run, on dictionaries written into data/ next
    /// to the assembly: favourites, business categories, popular businesses and web queries, and no
    /// recent searches.
    /// </summary>
    public class DictionaryManagerFixture
    {
        public DictionaryManagerFixture()
        {
            string dataFolder = Path.Combine(AppContext.BaseDirectory, "data");
            Directory.CreateDirectory(dataFolder);
            // Start-up must find no saved recent searches; File.Delete raises no error when the
            // file is absent, and the folder exists after the line above.
            File.Delete(Path.Combine(dataFolder, "RecentLocalSearch.hash"));
            // Each list line is "weight<TAB>text"; the numbers are the maximum key length,
            // extraction cap and history cap. Copying with overwrite true replaces whatever a
            // previous run left behind.
            File.Copy(HashEngineTests.EncodeList(new[] { "10\thome", "5\twork" }, 2, 10, 10), Path.Combine(dataFolder, "Favorites.hash"), true);
            File.Copy(HashEngineTests.EncodeList(new[] { "90\tpizza", "85\tpizzeria", "80\tpet store", "70\tpharmacy", "50\thardware store", "40\tyork bagels" }, 2, 10, 10), Path.Combine(dataFolder, "BusinessCategory.hash"), true);
            File.Copy(WildEngineTests.WriteList("20\tnew york pizza co", "10\tpine street bakery"), Path.Combine(dataFolder, "PopularBusiness.wild"), true);
            File.Copy(WildEngineTests.WriteList("30\tnew york weather", "10\tpizza near me"), Path.Combine(dataFolder, "PopularWebQuery.wild"), true);

            // The load has to follow the file writes, since it reads the dictionaries from data/.
            DictionaryStrategyInterleave.Instance.LoadAdditionalDictionaries(DictionaryManager.GetInstance(DictionaryStrategyInterleave.Instance));
        }
    }

    /// <summary>
    /// DisableParallelization keeps any other test from touching the shared manager while one of
    /// these runs.
    /// </summary>
    [CollectionDefinition("DictionaryManager", DisableParallelization = true)]
    public class DictionaryManagerCollection : ICollectionFixture<DictionaryManagerFixture>
    {
    }

    [Collection("DictionaryManager")]
    public class DictionaryManagerTests
    {
        private readonly DictionaryManager m_manager = DictionaryManager.GetInstance();
        private readonly DictionaryStrategyInterleave m_strategy = DictionaryStrategyInterleave.Instance;

        private List<string> Matches(string query, SourceName source)
        {
            // The cap is 3 results. The fourth flag turns on backoff and the fifth turns on infix
            // matching (see the GetMatches test). With the last two false the texts come back
            // without their two-digit tag.
            return m_manager.GetMatches(query, (byte)source, 3, false, false, true, true);
        }

        private void RememberOnly(params string[] searches)
        {
            // DontSave clears only what is in memory, so that the saved recent-search file is left
            // as it was.
            m_manager.ClearHashDictionary((byte)SourceName.RecentLocalSearch, DictionaryManager.ClearMode.DontSave);
            foreach (string strSearch in searches)
            {
                // This goes through the strategy, which stores the search lower-cased and with
                // single spaces, as the Pet  Shop test expects.
                m_strategy.AddToDictionary(m_manager, strSearch, SourceName.RecentLocalSearch);
            }
        }

        [Fact]
        public void StartUpLoadsTheSavedAndAdditionalDictionariesAndAnEmptyRecentSearchList()
        {
            Assert.True(DictionaryManager.Ready());
            Assert.Equal(new[] { "04home" }, Matches("ho", SourceName.Favorites));
            Assert.Equal(new[] { "01pizza", "01pizzeria" }, Matches("piz", SourceName.BusinessCategory));
            Assert.Equal(new[] { "02pine street bakery" }, Matches("pi", SourceName.PopularBusiness));
            Assert.Equal(new[] { "03pizza near me" }, Matches("pi", SourceName.PopularWebQuery));

            // The fixture deleted the recent-search file, so "Zoo" is the only entry and comes
            // back as "00zoo".
            RememberOnly("Zoo");
            Assert.Equal(new[] { "00zoo" }, Matches("z", SourceName.RecentLocalSearch));
        }

        [Fact]
        public void InterleavedSuggestionsPutRecentSearchesBeforeBusinessCategories()
        {
            RememberOnly("Pizza Hut");
            // Both strategies are expected to give the same three suggestions: the recent search
            // first, then the two heaviest categories that start with "pi".
            foreach (string strStrategy in new[] { DictionaryStrategyInterleave.SearchStrategy, DictionaryStrategyInterleave.MapStrategy })
            {
                m_strategy.ResetResults();
                m_strategy.ResetBackoffs();
                m_manager.GetMatchesWithStrategy(strStrategy, "pi");
                Assert.Equal(new[] { "00pizza hut", "01pizza", "01pizzeria" }, m_strategy.GetSortedPrioritizedEntries(strStrategy, 3));
            }

            // Queries while another thread unloads and loads business categories again.
            bool reloading = true;
            // The reloader stops only once the flag is cleared. Volatile keeps it from running on
            // a stale copy of the flag.
            Thread reloader = new Thread(() =>
            {
                while (Volatile.Read(ref reloading))
                {
                    m_manager.UnloadDictionary((byte)SourceName.BusinessCategory);
                    m_manager.ReloadDictionary((byte)SourceName.BusinessCategory);
                }
            });
            reloader.Start();
            try
            {
                // There is no assertion here; the test fails only if a query throws while the
                // dictionary is being swapped out.
                for (int i = 0; i < 2000; i++)
                {
                    m_manager.GetMatchesWithStrategy(DictionaryStrategyInterleave.SearchStrategy, "pi");
                }
            }
            finally
            {
                // This sits in finally so that the thread stops and is joined even when a query
                // throws, and the run does not hang.
                Volatile.Write(ref reloading, false);
                reloader.Join();
            }
        }

        [Fact]
        public void GetMatchesMarksPrefixBackoffAndInfixSuggestions()
        {
            // The weights are 90, 85, 80 and 70, and the cap is 3. So pharmacy is dropped and the
            // three heaviest "p" categories remain.
            Assert.Equal(new[] { "01pizza", "01pizzeria", "01pet store" }, Matches("p", SourceName.BusinessCategory));
            Assert.Equal(new[] { "pizza", "pizzeria" }, m_manager.GetMatches("piz", (byte)SourceName.BusinessCategory, 3, false, false, false, false));
            // No category starts with "new yo". The backoff matches "yo" against "york bagels",
            // and the expected suggestion keeps the typed "new " in front of the completed word.
            Assert.Equal(new[] { "11new york" }, m_manager.GetMatches("new yo", (byte)SourceName.BusinessCategory, 3, true, false, true, true));
            // Infix search finds "store" inside two entries, which come back by weight: pet store
            // (80) before hardware store (50).
            Assert.Equal(new[] { "01pet store", "01hardware store" }, m_manager.GetMatches("store", (byte)SourceName.BusinessCategory, 3, false, true, true, true));

            // "a" inside "pizza" stays, so the backoff "pizza pl" finds the entry before "pl" alone.
            byte business = (byte)SourceName.BusinessCategory;
            // This loads from bytes in memory and replaces the business categories for this check
            // only; the reload further down restores the fixture list from its file.
            m_manager.ReloadDictionary(business, File.ReadAllBytes(HashEngineTests.EncodeList(new[] { "90\tgarden plants", "50\tbest pizza place" }, 2, 10, 10)));
            Assert.Equal(new[] { "11a pizza place" }, m_manager.GetMatches("a pizza pl", business, 1, true, false, true, true));
            m_manager.ReloadDictionary(business);
        }

        [Fact]
        public void AddToDictionaryRemembersASearchLowerCasedWithSingleSpaces()
        {
            RememberOnly("Pet  Shop");
            Assert.Equal(new[] { "00pet shop" }, Matches("pe", SourceName.RecentLocalSearch));
        }

        [Fact]
        public void WildDictionariesRefuseNewEntriesAndSurviveAReloadAndAClose()
        {
            // Assert.Throws needs exactly Exception, not a subclass, so the refusal must be raised
            // as a plain Exception.
            Assert.Throws<Exception>(() => m_manager.AddToDictionary("pizza hut", (byte)SourceName.PopularBusiness, 0));

            Assert.Equal(new[] { "02new york pizza co" }, m_manager.GetMatches("york", (byte)SourceName.PopularBusiness, 3, false, true, true, true));
            m_manager.ReloadDictionary((byte)SourceName.PopularBusiness);
            // Close empties every engine; ReloadAll has to bring the wild dictionary back from its
            // file before the same query is expected to match again.
            m_manager.Close();
            ReloadAll();
            Assert.Equal(new[] { "02new york pizza co" }, m_manager.GetMatches("york", (byte)SourceName.PopularBusiness, 3, false, true, true, true));
        }

        [Fact]
        public void RemoveEntryForgetsARecentSearchAndAFavourite()
        {
            RememberOnly("pizza hut", "pet shop");
            m_manager.AddToDictionary("pizza hut", (byte)SourceName.Favorites, 0);

            // The removal is given in mixed case, yet it is expected to drop the lower-case entry
            // from both the recent searches and the favourites.
            m_manager.RemoveEntry("Pizza Hut");
            Assert.Equal(new[] { "00pet shop" }, Matches("p", SourceName.RecentLocalSearch));
            Assert.Empty(Matches("pi", SourceName.Favorites));
        }

        [Fact]
        public void CloseSavesRecentSearchesThatLoadAgainAfterARemoval()
        {
            RememberOnly("pizza hut", "pet shop");
            m_manager.RemoveEntry("pizza hut");
            // Close is expected to save the recent searches and then empty them, which the next
            // assertion checks before anything is reloaded.
            m_manager.Close();
            Assert.Empty(Matches("p", SourceName.RecentLocalSearch));

            ReloadAll();
            // Only "pet shop" comes back, so the removal of "pizza hut" reached the saved file;
            // the favourites load again too.
            Assert.Equal(new[] { "00pet shop" }, Matches("p", SourceName.RecentLocalSearch));
            Assert.Equal(new[] { "04home" }, Matches("ho", SourceName.Favorites));
        }

        [Fact]
        public void ClearHashDictionarySavesBeforeOrAfterClearingOrNotAtAll()
        {
            byte recent = (byte)SourceName.RecentLocalSearch;
            RememberOnly("pet shop");
            // SaveBeforeClear writes "pet shop" to the file before emptying memory, so reloading
            // brings it back.
            m_manager.ClearHashDictionary(recent, DictionaryManager.ClearMode.SaveBeforeClear);
            Assert.Empty(Matches("p", SourceName.RecentLocalSearch));
            m_manager.ReloadDictionary(recent);
            Assert.Equal(new[] { "00pet shop" }, Matches("p", SourceName.RecentLocalSearch));

            // SaveAfterClear writes the emptied list. RememberOnly then clears with DontSave and
            // adds in memory only, so the reload reads an empty file.
            m_manager.ClearHashDictionary(recent, DictionaryManager.ClearMode.SaveAfterClear);
            RememberOnly("pet shop");
            m_manager.ReloadDictionary(recent);
            Assert.Empty(Matches("p", SourceName.RecentLocalSearch));
        }

        [Fact]
        public void DictionariesLoadReloadAndUnloadByIdAndAnUnsupportedIdThrows()
        {
            byte business = (byte)SourceName.BusinessCategory;
            byte[] input = File.ReadAllBytes(HashEngineTests.EncodeList(new[] { "10\tparking" }, 2, 10, 10));
            // The dictionary is loaded from in-memory bytes instead of a file, replacing the
            // business categories with the single entry "parking".
            m_manager.ReloadDictionary(business, input);
            Assert.Equal(new[] { "01parking" }, Matches("p", SourceName.BusinessCategory));

            m_manager.UnloadDictionary(business);
            Assert.Empty(Matches("p", SourceName.BusinessCategory));
            // When no bytes are given, the dictionary is reloaded from its file, which brings back
            // the fixture's categories.
            m_manager.ReloadDictionary(business);
            Assert.Equal(new[] { "01pizza", "01pizzeria", "01pet store" }, Matches("p", SourceName.BusinessCategory));

            // Id 5 lies past the five sources used here (0 to 4), so loading it is expected to
            // throw ArgumentException.
            Assert.Throws<ArgumentException>(() => m_manager.LoadDictionary(5, input));
        }

        [Fact]
        public void ACorruptDictionaryIsLoggedAndDropped()
        {
            StringWriter error = new StringWriter();
            TextWriter standardError = Console.Error;
            // Standard error is captured because a corrupt dictionary is reported there, through
            // Utilities.LogException, and not thrown; finally puts the real stream back.
            Console.SetError(error);
            try
            {
                m_manager.LoadDictionary((byte)SourceName.BusinessCategory, new byte[] { 255, 255, 255, 255, 0, 0, 0, 0, 0, 0, 0, 0 });
            }
            finally
            {
                Console.SetError(standardError);
            }

            // LogException writes the exception's type and message, and the message is expected to
            // contain "Corrupt stream". The dictionary is dropped and the reload restores it for
            // later tests.
            Assert.Contains("Corrupt stream", error.ToString());
            Assert.Empty(Matches("p", SourceName.BusinessCategory));
            m_manager.ReloadDictionary((byte)SourceName.BusinessCategory);
        }

        /// <summary>
        /// Close empties every engine; this loads each dictionary again from its file.
        /// </summary>
        private void ReloadAll()
        {
            // Every id that has a file name is reloaded, which covers all five sources.
            foreach (byte dictionaryId in m_strategy.DictionaryFilenames.Keys)
            {
                m_manager.ReloadDictionary(dictionaryId);
            }
        }
    }
}
