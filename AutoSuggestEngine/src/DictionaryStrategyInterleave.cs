/*
 * Ranks auto-suggest entries from several dictionary sources under a named strategy table and
 * merges them into one capped list. Static tables, built once in the static constructor, give each
 * source id a priority, a per-source cap and two flags. AddEntries files a source's non-backoff
 * entries under that source's priority and pools backoff entries across sources.
 * GetSortedPrioritizedEntries then walks the priorities in ascending order, caps and deduplicates
 * each list, and tops the result up from the backoff pool until the requested count is reached.
 * Stored results persist between calls until ResetResults and ResetBackoffs clear them.
 */
using System;
using System.Collections.Generic;
using Microsoft.Search.Mobile.Utils;

namespace AutoSuggestEngine
{
    public class DictionaryStrategyInterleave : IDictionaryStrategy
    {
        /// <summary>
        /// Both limits are only initial capacities and bound nothing. Trimming happens in
        /// GetSortedPrioritizedEntries, using the per-source caps and the requested count.
        /// </summary>
        private const int MaxEntries = 7;
        private const int MaxBackoffEntries = 5;
        /// <summary>
        /// Keyed by priority, not by source id, so iteration runs from the lowest priority value
        /// up; each key holds one source's deduplicated non-backoff entries.
        /// </summary>
        private SortedList<byte, List<string>> entries = new SortedList<byte, List<string>>(MaxEntries);
        /// <summary>
        /// Backoff entries from every AddEntries call collect here, deduplicated by text, until
        /// ResetBackoffs; unlike entries, they are not replaced per source.
        /// </summary>
        private List<string> backoffEntries = new List<string>(MaxBackoffEntries);

        public List<string> History;

        //strategy names
        public const string SearchStrategy = "SearchStrategy";
        public const string MapStrategy = "MapStrategy";
        /// <summary>
        /// Maps a strategy name to a table indexed by SourceName value; only SearchStrategy and
        /// MapStrategy are registered, and any other name makes the lookups below throw
        /// KeyNotFoundException.
        /// </summary>
        private static Dictionary<string, DictionaryOrder[]> DictionaryStrategySet;
        private static Dictionary<byte, string> dictionaryFilenames;
        private static List<Byte> persistableIds;


        public static DictionaryStrategyInterleave Instance;


        /// <summary>
        /// LoadDictionaries and LoadAdditionalDictionaries repeat these paths as literals instead
        /// of reading this map, so a path change must be made in both places.
        /// </summary>
        private static void LoadDictionaryFilenames()
        {
            dictionaryFilenames = new Dictionary<byte, string>(6);
            dictionaryFilenames.Add((byte)SourceName.Favorites, @"data\Favorites.hash");
            dictionaryFilenames.Add((byte)SourceName.RecentLocalSearch, @"data\RecentLocalSearch.hash");
            dictionaryFilenames.Add((byte)SourceName.BusinessCategory, @"data\BusinessCategory.hash");
            dictionaryFilenames.Add((byte)SourceName.PopularBusiness, @"data\PopularBusiness.wild");
            dictionaryFilenames.Add((byte)SourceName.PopularWebQuery, @"data\PopularWebQuery.wild");            
        }

        public Dictionary<byte, string> DictionaryFilenames
        {
            get { return dictionaryFilenames; }
        }

        public List<Byte> PersistablDictionaryIds
        {
            get
            {
                // Built on first read and kept in a static field, so every instance shares this
                // one list.
                if (persistableIds == null)
                {
                    persistableIds = new List<byte>(2);
                    persistableIds.Add((byte)SourceName.RecentLocalSearch);
                    persistableIds.Add((byte)SourceName.Favorites);
                }
                return persistableIds;
            }
        }

        public void LoadAdditionalDictionaries(DictionaryManager manager)
        {
            manager.LoadDictionary((byte)SourceName.BusinessCategory, @"data\BusinessCategory.hash");
            manager.LoadDictionary((byte)SourceName.PopularBusiness, @"data\PopularBusiness.wild");
            manager.LoadDictionary((byte)SourceName.PopularWebQuery, @"data\PopularWebQuery.wild");

        }

        /// <summary>
        /// After loading the two persistable sources, each key is given an engine if the manager
        /// reports none: a HashEngine set up by InitializeDefault is added in its place.
        /// </summary>
        public void LoadDictionaries(DictionaryManager manager)
        {
            byte favoriteKey = (byte)SourceName.Favorites;
            manager.LoadDictionary(favoriteKey, @"data\Favorites.hash");

            byte recentKey = (byte)SourceName.RecentLocalSearch;
            manager.LoadDictionary(recentKey, @"data\RecentLocalSearch.hash");

            if (!manager.HasEngine(favoriteKey))
            {
                HashEngine favoriteEngine = new HashEngine();
                favoriteEngine.InitializeDefault();
                manager.AddEngine(favoriteKey, favoriteEngine);
            }

            if (!manager.HasEngine(recentKey))
            {
                HashEngine recentEngine = new HashEngine();
                recentEngine.InitializeDefault();
                manager.AddEngine(recentKey, recentEngine);
            }

        }
        /// <summary>
        /// Table length, also the bound AddEntries checks: 4 for SearchStrategy and 3 for
        /// MapStrategy, so Favorites (4) is outside both tables and PopularWebQuery (3) is outside
        /// MapStrategy.
        /// </summary>
        public static byte NumEntries(string strategySet)
        {
            return (byte)DictionaryStrategySet[strategySet].Length;
        }
        /// <summary>
        /// These accessors index the table by source id; an id at or past the table length throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static byte SourceToMaxSize(string strategySet, byte dictionaryId)
        {
            return DictionaryStrategySet[strategySet][dictionaryId].SourceToMaxSize;
        }

        public static byte SourceToPrio(string strategySet, byte dictionaryId)
        {
            return DictionaryStrategySet[strategySet][dictionaryId].sourceToPrio;
        }
        /// <summary>
        /// Both tables store each slot's own index here, so 2 returns 2.
        /// </summary>
        public static byte PrioToSource(string strategySet, byte entryID)
        {
            return DictionaryStrategySet[strategySet][entryID].prioToSource;
        }
        public static bool SourceToBackoff(string strategySet, byte dictionaryId)
        {
            return DictionaryStrategySet[strategySet][dictionaryId].sourceToBackoff;
        }
        public static bool SourceToInfix(string strategySet, byte dictionaryId)
        {
            return DictionaryStrategySet[strategySet][dictionaryId].sourceToInfix;
        }
        /// <summary>
        /// Slot i belongs to the source whose SourceName value is i. Priorities 0, 3, 4 and 5 order
        /// RecentLocalSearch, BusinessCategory, PopularBusiness, PopularWebQuery, with caps of 5,
        /// 3, 3 and 5.
        /// </summary>
        private static DictionaryOrder[] PopulateSearchDictionaryInterleave()
        {
            DictionaryOrder[] order = new DictionaryOrder[4];
            for (int i = 0; i < order.Length; i++)
            {
                order[i] = new DictionaryOrder();
            }
            order[0].SourceToMaxSize =5;
            order[1].SourceToMaxSize = 3;
            order[2].SourceToMaxSize = 3;
            order[3].SourceToMaxSize = 5;

            order[0].sourceToPrio = 0;
            order[1].sourceToPrio = 3;
            order[2].sourceToPrio = 4;
            order[3].sourceToPrio = 5;

            order[0].prioToSource = 0;
            order[1].prioToSource = 1;
            order[2].prioToSource = 2;
            order[3].prioToSource = 3;

            order[0].sourceToBackoff = true;
            order[1].sourceToBackoff = true;
            order[2].sourceToBackoff = true;
            order[3].sourceToBackoff = true;

            order[0].sourceToInfix = false;
            order[1].sourceToInfix = false;
            order[2].sourceToInfix = false;
            order[3].sourceToInfix = false;
            return order;
        }
        /// <summary>
        /// Covers only the first three sources: RecentLocalSearch at priority 1 with cap 5, then
        /// BusinessCategory at 2 and PopularBusiness at 3, each with cap 3.
        /// </summary>
        private static DictionaryOrder[] PopulateMapDictionaryInterleave()
        {
            DictionaryOrder[] order = new DictionaryOrder[3];
            for (int i = 0; i < order.Length; i++)
            {
                order[i] = new DictionaryOrder();
            }
            order[0].SourceToMaxSize = 5;
            order[1].SourceToMaxSize = 3;
            order[2].SourceToMaxSize = 3;

            order[0].sourceToPrio = 1;
            order[1].sourceToPrio = 2;
            order[2].sourceToPrio = 3;

            order[0].prioToSource = 0;
            order[1].prioToSource = 1;
            order[2].prioToSource = 2;

            order[0].sourceToBackoff = true;
            order[1].sourceToBackoff = true;
            order[2].sourceToBackoff = true;

            order[0].sourceToInfix = false;
            order[1].sourceToInfix = false;
            order[2].sourceToInfix = false;
            return order;
        }

        

        private class DictionaryOrder
        {
            public byte SourceToMaxSize;
            public byte sourceToPrio;
            public byte prioToSource;
            public bool sourceToBackoff;
            public bool sourceToInfix;
        }

        static DictionaryStrategyInterleave()
        {
            Instance = new DictionaryStrategyInterleave();
           

            DictionaryStrategySet = new Dictionary<string, DictionaryOrder[]>();
            DictionaryOrder[] searchStrategy = PopulateSearchDictionaryInterleave();
            DictionaryStrategySet.Add(SearchStrategy, searchStrategy);

            DictionaryOrder[] mapStrategy = PopulateMapDictionaryInterleave();
            DictionaryStrategySet.Add(MapStrategy, mapStrategy);

            LoadDictionaryFilenames();
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase")]
        public void AddEntries(string strategySetName, string query, List<string> newEntries, byte dictionaryId)
        {
            // A source outside this strategy's table has no priority, as GetMatchesWithStrategy
            // skips it.
            if (dictionaryId >= NumEntries(strategySetName))
            {
                return;
            }
            // Each entry carries a two-character prefix before its text, so every entry must be at
            // least two characters long for Substring(2).
            List<string> tmpEntries = new List<string>();
            for (int i = 0; i < newEntries.Count; i++)
            {
                // Drops suggestions whose text equals the query, ignoring case under the invariant
                // culture.
                if (!newEntries[i].Substring(2).ToLower(System.Globalization.CultureInfo.InvariantCulture).Equals(query.ToLower(System.Globalization.CultureInfo.InvariantCulture)))
                {
                    // The first prefix character decides the list: a match for NonBackoffResult
                    // goes to this source's slot, anything else goes to the shared backoff pool.
                    if (newEntries[i][0] == DictionaryManager.NonBackoffResult)
                    {
                        if (!EntryAlreadyInResultList(newEntries[i], tmpEntries))
                        {
                            tmpEntries.Add(newEntries[i]);
                        }

                    }
                    else
                    {
                        if (!EntryAlreadyInResultList(newEntries[i], backoffEntries))
                        {
                            backoffEntries.Add(newEntries[i]);
                        }

                    }

                }

            }

            // The slot is replaced rather than merged, so the latest call for a source wins, and
            // an empty result removes the slot. With SearchStrategy, BusinessCategory (1) is
            // stored under priority 3.
            byte prio = SourceToPrio(strategySetName, dictionaryId);
            if (entries.ContainsKey(prio))
            {
                entries.Remove(prio);
            }
            if (tmpEntries.Count > 0)
            {
                entries.Add(prio, tmpEntries);
            }
        }

        public void ResetBackoffs()
        {
            backoffEntries.Clear();
        }
        public void ResetResults()
        {
            entries.Clear();
        }

        /// <summary>
        /// Compares the text after the prefix with ordinal, case-sensitive equality, so the same
        /// text arriving from another source or with another backoff flag counts as a duplicate.
        /// </summary>
        private bool EntryAlreadyInResultList(string entry, List<string> resultList)
        {
            for (int i = 0; i < resultList.Count; i++)
            {
                if (resultList[i].Substring(2).Equals(entry.Substring(2)))
                {
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Example with SearchStrategy and count 6: six entries at priority 0 and four at priority
        /// 3 give five from RecentLocalSearch and three from BusinessCategory, eight in all. No
        /// backoff entries are added, and the list is cut to six.
        /// </summary>
        public List<string> GetSortedPrioritizedEntries(string strategyName, byte count)
        {

            List<string> resultList = new List<string>();
            try
            {
                // Values[i] is the i-th lowest priority present; its cap is that of the source
                // whose priority is Keys[i].
                for (byte i = 0; i < entries.Count; i++)
                {
                    List<string> list = entries.Values[i];
                    // Maps the priority key back to its source slot; if no slot has that priority,
                    // FindIndex gives -1, which becomes 255 as a byte and makes SourceToMaxSize
                    // throw.
                    byte dictionaryID = (byte)Array.FindIndex(DictionaryStrategySet[strategyName], order => order.sourceToPrio == entries.Keys[i]);
                    int size = list.Count;
                    if (size > SourceToMaxSize(strategyName, dictionaryID))
                    {
                        size = SourceToMaxSize(strategyName, dictionaryID);
                    }
                    for (int j = 0; j < size; j++)
                    {
                        if (!EntryAlreadyInResultList(list[j], resultList))
                        {
                            resultList.Add(list[j]);
                        }
                    }
                }
                // Backoff entries only fill the remaining room, in pooling order, and each one is
                // skipped if its text is already in the list.
                for (int k = 0; (resultList.Count < count) && (k < backoffEntries.Count); k++)
                {
                    int i = 0;
                    bool equal = false;
                    string resultText = null;
                    string backoffText = backoffEntries[k].Substring(2);
                    while (i < resultList.Count)
                    {
                        resultText = resultList[i].Substring(2);
                        if (resultText == backoffText)
                        {
                            equal = true;
                        }
                        i++;
                    }
                    if (!equal)
                    {
                        resultList.Add(backoffEntries[k]);
                    }

                }
                // Needed because the priority loop is bounded only by the per-source caps, not by
                // count.
                if (resultList.Count > count)
                {
                    return resultList.GetRange(0, count);
                }
                else
                {
                    return resultList;
                }
            }
            catch
            {
                // Any exception, such as an unknown strategy name, returns what was gathered so
                // far, not cut to count.
                return resultList;
            }

        }
        /// <summary>
        /// Both properties return true, and the entry handling above reads a two-character prefix
        /// from every entry.
        /// </summary>
        public bool PrependBackoffIndicator
        {
            get
            {
                return true;
            }
        }
        public bool PrependDictionaryId
        {
            get
            {
                return true;
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase")]
        public void AddToDictionary(DictionaryManager manager, string s, SourceName dictionaryId)
        {
            if (manager != null)
            {
                // A null manager makes this a no-op, while s must not be null.
                manager.AddToDictionary(s.ToLower(System.Globalization.CultureInfo.InvariantCulture), (byte)dictionaryId, 0);
            }
        }
    }
}
