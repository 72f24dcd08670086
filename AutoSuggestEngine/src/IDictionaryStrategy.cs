/*
 * Declares what a dictionary strategy supplies to a DictionaryManager, namely file names,
 * persistable ids, loading and result collection, plus the SourceName ids whose byte values index
 * strategy tables.
 */
using System;
using System.Collections.Generic;

namespace AutoSuggestEngine
{
    public interface IDictionaryStrategy
    {
        Dictionary<byte, string> DictionaryFilenames { get;}
        List<Byte> PersistablDictionaryIds { get;}
        void LoadDictionaries(DictionaryManager manager);

        void AddEntries(string strategySetName, string query, List<string> newEntries, byte dictionaryId);

        bool PrependBackoffIndicator { get; }
        bool PrependDictionaryId { get; }
    }
    public enum SourceName : byte
    {
        RecentLocalSearch = 0,
        BusinessCategory = 1,
        PopularBusiness = 2,
        PopularWebQuery = 3,
        Favorites = 4,

    }
}
