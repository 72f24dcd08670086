using System;
using System.IO;
using AutoSuggestEngine;

namespace AutoSuggestExample
{
    /// <summary>
    /// Does what the client's search box does. Each argument "+text" remembers a search, "-text"
    /// forgets one, and any other is a typed query whose suggestions are printed.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string dataFolder = Path.Combine(DictionaryManager.GetAppFolder(), "data");
            string businessFile = Path.Combine(dataFolder, "BusinessCategory.hash");
            if (!File.Exists(businessFile))
            {
                new HashEngine().Encode(Path.Combine(dataFolder, "BusinessCategory.txt"), dataFolder, 2, 10, 10);
            }

            DictionaryStrategyInterleave strategy = DictionaryStrategyInterleave.Instance;
            DictionaryManager manager = DictionaryManager.GetInstance(strategy);
            strategy.LoadAdditionalDictionaries(manager);

            foreach (string strArg in args)
            {
                if (strArg.StartsWith("+", StringComparison.Ordinal))
                {
                    strategy.AddToDictionary(manager, strArg.Substring(1), SourceName.RecentLocalSearch);
                }
                else if (strArg.StartsWith("-", StringComparison.Ordinal))
                {
                    manager.RemoveEntry(strArg.Substring(1));
                }
                else
                {
                    strategy.ResetResults();
                    strategy.ResetBackoffs();
                    manager.GetMatchesWithStrategy(DictionaryStrategyInterleave.SearchStrategy, strArg);
                    Console.WriteLine(strArg);
                    foreach (string strEntry in strategy.GetSortedPrioritizedEntries(DictionaryStrategyInterleave.SearchStrategy, 8))
                    {
                        Console.WriteLine("    " + strEntry);
                    }
                }
            }

            // Saves the recent searches and favourites into data/ for the next run.
            manager.Dispose();
        }
    }
}
