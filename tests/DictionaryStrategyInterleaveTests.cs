/*
 * Tests how the interleave strategy combines the entries added per source into one list. Each
 * entry's text starts with a tag whose second digit is the source. The first test checks each
 * source's own cap, using the tag to count per source. The second test checks that backoff
 * entries, tagged 1 at the front, fill only the slots the prefix matches leave free.
 */
using System.Collections.Generic;
using AutoSuggestEngine;
using Xunit;

namespace Tests
{
    public class DictionaryStrategyInterleaveTests
    {
        private const string Search = DictionaryStrategyInterleave.SearchStrategy;

        private static List<string> Entries(SourceName source, int count)
        {
            List<string> entries = new List<string>();
            for (int i = 0; i < count; i++)
            {
                // With BusinessCategory being 1, this gives "01entry BusinessCategory0", so e[1]
                // in the assertions is the source digit.
                entries.Add("0" + (byte)source + "entry " + source + i);
            }
            return entries;
        }

        [Fact]
        public void EachSourceIsCappedByItsOwnMaximumWhenAHigherOneHasNoResultAndOneOutsideTheTableAddsNone()
        {
            DictionaryStrategyInterleave strategy = new DictionaryStrategyInterleave();
            strategy.AddEntries(Search, "e", Entries(SourceName.BusinessCategory, 4), (byte)SourceName.BusinessCategory);
            strategy.AddEntries(Search, "e", Entries(SourceName.PopularWebQuery, 6), (byte)SourceName.PopularWebQuery);
            strategy.AddEntries(Search, "e", Entries(SourceName.Favorites, 2), (byte)SourceName.Favorites);

            List<string> result = strategy.GetSortedPrioritizedEntries(Search, 20);
            // Of the 12 entries added, 8 remain: 3 of 4 business categories, 5 of 6 web queries,
            // and none of the favourites.
            Assert.Equal(8, result.Count);
            Assert.Equal(3, result.FindAll(e => e[1] == '1').Count);
            Assert.Equal(5, result.FindAll(e => e[1] == '3').Count);
        }

        [Fact]
        public void BackoffsFillOnlyTheFreeSlotsWithTextsNotYetListed()
        {
            DictionaryStrategyInterleave strategy = new DictionaryStrategyInterleave();
            strategy.AddEntries(Search, "pi", new List<string> { "01PI", "01pizza", "11pizza", "11pita", "11pie" }, (byte)SourceName.BusinessCategory);

            // "11pizza" is left out because "pizza" is already listed, and neither list holds
            // "01PI". A limit of 2 leaves one free slot after the prefix match, and a limit of 5
            // still yields only three entries.
            Assert.Equal(new[] { "01pizza", "11pita" }, strategy.GetSortedPrioritizedEntries(Search, 2));
            Assert.Equal(new[] { "01pizza", "11pita", "11pie" }, strategy.GetSortedPrioritizedEntries(Search, 5));
        }
    }
}
