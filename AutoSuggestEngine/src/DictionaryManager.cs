/*
 * Keeps one shared set of suggestion engines keyed by a small dictionary id and answers queries
 * against them. A strategy passed to the first GetInstance(strategy) call supplies the file name
 * for each id and loads the dictionaries through LoadDictionary. That strategy later receives the
 * results of GetMatchesWithStrategy. LoadDictionary picks a HashEngine or WildEngine from the file
 * name's extension and feeds it the file's bytes. GetMatches adds the wild marker to the query,
 * takes the engine's matches, and fills any remaining slots with backoff queries built by dropping
 * leading words; results are plain strings that may start with a backoff indicator and the
 * dictionary id. Close saves the strategy's persistable dictionaries and empties every engine, and
 * Dispose runs it unless an earlier Dispose completed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Search.Mobile.Utils;

namespace AutoSuggestEngine
{
    public class DictionaryManager : IDisposable
    {
        /// <summary>
        /// The single shared instance, built when the type initializes; the constructor is private,
        /// so both GetInstance overloads return this object.
        /// </summary>
        private static readonly DictionaryManager instance = new DictionaryManager();
        /// <summary>
        /// Lock object used only for the first strategy assignment in GetInstance(strategy).
        /// </summary>
        private static readonly object synchronization = new object();

        private const string HashFileExtension = ".hash";

        /// <summary>
        /// Leading character of exact-match results when GetMatches is asked to prepend the backoff
        /// indicator; BackoffResult marks results that came from a backoff query.
        /// </summary>
        public const char NonBackoffResult = '0';
        public const char BackoffResult = '1';
        /// <summary>
        /// Marker appended to a query to ask the engine for a prefix match; put at both ends it
        /// asks for an infix match. HashEngine rejects any query that does not end with it.
        /// </summary>
        private const string WildChar = "\x001A";
        /// <summary>
        /// Inclusive id range accepted by LoadDictionary(byte, string) and AddEngine; other ids are
        /// ignored there.
        /// </summary>
        private const int MaxDictionaryId = 6;
        private const int MinDictionaryId = 0;

        /// <summary>
        /// Order of saving and emptying in ClearHashDictionary.
        /// </summary>
        public enum ClearMode
        {
            SaveBeforeClear,
            SaveAfterClear,
            DontSave
        }
  
        /// <summary>
        /// Set once, by the first GetInstance(strategy) call. It supplies file names, persistable
        /// ids and the prepend flags, and receives query results. LoadDictionary and
        /// ReloadDictionary read it without a null check, so they need that call first.
        /// </summary>
        public static IDictionaryStrategy strategyInstance;
        /// <summary>
        /// Static, so with the single instance it records whether Close already ran through
        /// Dispose.
        /// </summary>
        private static bool hasBeenDisposed;
        /// <summary>
        /// Cached result of GetAppFolder, filled on first use.
        /// </summary>
        private static string appFolder;

        /// <summary>
        /// Folder that GetDictionaryFilePath resolves the strategy's relative file names against.
        /// </summary>
        private readonly string dictionaryPath;
        
        /// <summary>
        /// Loaded engines by dictionary id. The map itself is the lock object for UnloadDictionary,
        /// LoadDictionary(byte, byte[]), GetMatchesWithStrategy and Close.
        /// </summary>
        private readonly Dictionary<byte, IAutoSuggestEngine> autoSuggestEngines;

        /// <summary>
        /// Set after the first strategy's LoadDictionaries returns; read by Ready.
        /// </summary>
        private static bool dictionariesLoaded;
        
        private DictionaryManager()
        {
            this.autoSuggestEngines = new Dictionary<byte, IAutoSuggestEngine>();
            this.dictionaryPath = DictionaryManager.GetAppFolder();
        }

        /// <summary>
        /// The finalizer goes through Dispose, so persistable dictionaries are saved by Close if no
        /// Dispose completed before.
        /// </summary>
        ~DictionaryManager()
        {
            this.Dispose();
        }
        
        /// <summary>
        /// Returns the shared instance without loading anything; until GetInstance(strategy) runs,
        /// no strategy is set.
        /// </summary>
        public static DictionaryManager GetInstance()
        {
            return instance;
        }
        
        /// <summary>
        /// Only the first call with a strategy takes effect; later calls ignore their argument and
        /// return the same instance. The strategy is stored before LoadDictionaries runs, because
        /// LoadDictionary reads DictionaryFilenames from strategyInstance while the strategy loads.
        /// The outer check skips the lock once a strategy is set; the inner one keeps two racing
        /// callers from both loading.
        /// </summary>
        public static DictionaryManager GetInstance(IDictionaryStrategy strategy)
        {
            if (strategyInstance == null)
            {
                lock (synchronization)
                {
                    if (strategyInstance == null)
                    {
                        DictionaryManager.strategyInstance = strategy;
                        strategy.LoadDictionaries(DictionaryManager.instance);
                        dictionariesLoaded = true;
                    }
                }
            }

            return instance;
        }

        /// <summary>
        /// True only after the first strategy finished LoadDictionaries without throwing.
        /// </summary>
        public static bool Ready()
        {
            return dictionariesLoaded;
        }
          
        public static void ValidateArgument(string name, object argument)
        {
            if (argument == null)
            {
                throw new ArgumentNullException(name);
            }
        }

        public static string GetAppFolder()
        {
            if (string.IsNullOrEmpty(DictionaryManager.appFolder))
            {
                // The folder that holds this assembly, so dictionary files are looked up next to
                // it.
                appFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }

            return DictionaryManager.appFolder;
        }

        /// <summary>
        /// Each run of two or more whitespace characters becomes one space, e.g. "new   york" gives
        /// "new york"; a single tab is left as it is.
        /// </summary>
        public static string RemoveExtraWhiteSpaces(string query)
        {
            return Regex.Replace(query, @"\s{2,}", " ");
        }
        
        /// <summary>
        /// Strategy file names separate their folder with '\'; the path uses this system's
        /// separator under the app folder.
        /// </summary>
        private string GetDictionaryFilePath(string fileName)
        {
            return Path.Combine(this.dictionaryPath, fileName.Replace('\\', Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// Reads the file the strategy names for this id again and reinitializes its engine through
        /// LoadDictionary.
        /// </summary>
        public void ReloadDictionary(byte dictionaryId)
        {
            LoadDictionary(dictionaryId, DictionaryManager.strategyInstance.DictionaryFilenames[dictionaryId]);
        }

        /// <summary>
        /// Reinitializes the engine for this id from bytes already in memory.
        /// </summary>
        public void ReloadDictionary(byte dictionaryId, byte[] data)
        {
            this.LoadDictionary(dictionaryId, data);
        }

        /// <summary>
        /// Drops the engine from the map without saving or UnInitialize; absent ids are ignored.
        /// </summary>
        public void UnloadDictionary(byte dictionaryId)
        {
            lock (this.autoSuggestEngines)
            {
                if (this.autoSuggestEngines.ContainsKey(dictionaryId))
                {
                    this.autoSuggestEngines.Remove(dictionaryId);
                }
            }
        }

        /// <summary>
        /// Only acts on a loaded id, and the file path comes from the strategy's name for that id.
        /// This method does not take the map's lock.
        /// </summary>
        public void ClearHashDictionary(byte dictionaryId, DictionaryManager.ClearMode clearMode)
        {
            IAutoSuggestEngine engine;
            if (this.autoSuggestEngines.TryGetValue(dictionaryId, out engine))
            {
                string filePath = this.GetDictionaryFilePath(DictionaryManager.strategyInstance.DictionaryFilenames[dictionaryId]);
                switch (clearMode)
                {
                    // Empties first, so the file written holds the emptied engine; for a
                    // HashEngine that is the three limits followed by two zero counts.
                    case ClearMode.SaveAfterClear:
                        engine.UnInitialize();
                        engine.Save(filePath);
                        break;

                    // Writes the current contents to the file and then empties the engine.
                    case ClearMode.SaveBeforeClear:
                        engine.Save(filePath);
                        engine.UnInitialize();
                        break;

                    // Empties the engine and leaves the file as it is.
                    case ClearMode.DontSave:
                        engine.UnInitialize();
                        break;
                }
            }
        }

        /// <summary>
        /// Requires a strategy that lists this id in DictionaryFilenames, else ArgumentException. A
        /// loaded engine is emptied and reinitialized in place. Otherwise the file name's extension
        /// picks the engine: ".hash" gives a HashEngine, ".wild" a WildEngine, and any other name
        /// leaves the id unloaded. A failing Initialize is logged and the id is removed, so neither
        /// the new nor an earlier engine stays under it, and the caller sees no exception.
        /// </summary>
        public void LoadDictionary(byte dictionaryId, byte[] input)
        {
            ValidateArgument("dictionaryId", dictionaryId);
            ValidateArgument("input", input);
            
            if (!DictionaryManager.strategyInstance.DictionaryFilenames.ContainsKey(dictionaryId))
            {
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "The requested dictionary is not supported ('{0}')", new object[] { dictionaryId.ToString(System.Globalization.CultureInfo.InvariantCulture) }), "dictionaryId");
            }
            
            IAutoSuggestEngine engine = null;

            lock (this.autoSuggestEngines)
            {
				try 
				{
                	if (this.autoSuggestEngines.ContainsKey(dictionaryId))
                	{
                    	engine = this.autoSuggestEngines[dictionaryId];
						
						if (engine != null)
                    	{
                        	engine.UnInitialize();
                    	}
                	}
					else
                	{
                    	string fileName = DictionaryManager.strategyInstance.DictionaryFilenames[dictionaryId];
                    
                    	// Ordinal and case-sensitive, so "recent.HASH" does not count as a hash
                    	// file.
                    	if (fileName.EndsWith(DictionaryManager.HashFileExtension, StringComparison.Ordinal))
                    	{
                        	engine = new HashEngine();
                    	}
                    	else if (fileName.EndsWith(".wild", StringComparison.Ordinal))
                    	{
                        	engine = new WildEngine();
                    	}
                    	else
                    	{
                        	// Returns before any Add, so an unsupported file leaves no entry for
                        	// the id.
                        	return;
                    	}
                
                    	this.autoSuggestEngines.Add(dictionaryId, engine);
                	}
            
                	// Reached both for a reused engine, emptied above, and for a new one just
                	// added to the map.
                	engine.Initialize(input);
				}
				catch (Exception ex)
				{
					Utilities.LogException(ex);
					// Removing the id keeps GetMatches from querying a partly initialized engine.
					if (this.autoSuggestEngines.ContainsKey(dictionaryId))
					{
						this.autoSuggestEngines.Remove(dictionaryId);
					}
				}			
			}                                                                                   
        }

        /// <summary>
        /// Ids outside MinDictionaryId..MaxDictionaryId and missing files are ignored without
        /// error. The whole file is read into memory and passed to LoadDictionary(byte, byte[]).
        /// </summary>
        public void LoadDictionary(byte dictionaryId, string fileName)
        {
            if ((dictionaryId > DictionaryManager.MaxDictionaryId) || (dictionaryId < DictionaryManager.MinDictionaryId))
            {
                return;
            }

            string filePath = this.GetDictionaryFilePath(fileName);
            FileInfo fileInfo = new FileInfo(filePath);
            if (!fileInfo.Exists)
            {
                return;
            }
           
            // Path.GetExtension of "recent.hash" is ".hash"; read-only is cleared only on such
            // files, so a later Save with FileMode.Create can overwrite them.
            if (string.CompareOrdinal(Path.GetExtension(filePath), DictionaryManager.HashFileExtension) == 0)
            {
                fileInfo.Attributes = fileInfo.Attributes & ~FileAttributes.ReadOnly;
            }

            using (FileStream fileStream = File.OpenRead(fileInfo.FullName))
            {
                using (BinaryReader reader = new BinaryReader(fileStream))
                {
                    LoadDictionary(dictionaryId, reader.ReadBytes((int) fileStream.Length));
                }
            }
        }

        /// <summary>
        /// For each loaded id, queries it with the strategy's settings for that source (maximum
        /// size, backoff, infix) and hands the list to the strategy's AddEntries; nothing is
        /// returned. Ids are visited in the map's enumeration order, and without a strategy the
        /// call does nothing.
        /// </summary>
        public void GetMatchesWithStrategy(string strategyName, string query)
        {
            if (strategyInstance == null)
            {
                return;
            }
            
            // Holds the map's lock, so no engine is added, removed or reloaded during the query.
            lock (this.autoSuggestEngines)
            {
                foreach (byte dictionaryId in this.autoSuggestEngines.Keys)
                {
                    // Ids at or above the strategy's entry count are skipped: with NumEntries 3,
                    // only ids 0, 1 and 2 are queried.
                    if (dictionaryId >= DictionaryStrategyInterleave.NumEntries(strategyName))
                    {
                        continue;                
                    }

                    List<string> results = this.GetMatches(query, dictionaryId, DictionaryStrategyInterleave.SourceToMaxSize(strategyName, dictionaryId), DictionaryStrategyInterleave.SourceToBackoff(strategyName, dictionaryId), DictionaryStrategyInterleave.SourceToInfix(strategyName, dictionaryId), strategyInstance.PrependDictionaryId, strategyInstance.PrependBackoffIndicator);                                                                
                    strategyInstance.AddEntries(strategyName, query, results, dictionaryId);
                }
            }
        }
       
        /// <summary>
        /// Returns up to numMaxMatches strings, exact matches first and then backoff matches, or an
        /// empty list when the id has no engine. Each string is the optional indicator ('0' exact,
        /// '1' backoff), then the optional id in decimal, then the text. With both flags, id 2 and
        /// match " pizza ", the entry is "02pizza". The map is read without its lock.
        /// </summary>
        public List<string> GetMatches(string query, byte dictionaryId, byte numMaxMatches, bool withBackoff, bool withAnyMatch, bool prependDictionaryId, bool prependBackoffIndicator)
        {
            List<string> listSuggestions = new List<string>();

            if (!this.autoSuggestEngines.ContainsKey(dictionaryId))
            {
                return listSuggestions;
            }

            // Remove leading spaces
            // Normalize spaces by removing duplicate spaces in string
            query = RemoveExtraWhiteSpaces(query).TrimStart();
                        
            uint uiMaxMatches = Convert.ToUInt32(numMaxMatches);

            string wildQuery;
            // Prefix search sends query+WildChar; infix search sends WildChar+query+WildChar,
            // which HashEngine answers with infix and prefix matches together.
            if (!withAnyMatch)
            {
                wildQuery = query + WildChar;
            }
            else
            {
                wildQuery = WildChar + query + WildChar;
            }

            IAutoSuggestEngine engine = this.autoSuggestEngines[dictionaryId];

            // Add exact match results
            List<AutoMatch> matches = engine.GetMatches(wildQuery, uiMaxMatches);

            StringBuilder text = new StringBuilder();
            for (int i = 0; i < matches.Count; i++)
            {
                if (prependBackoffIndicator)
                {
                    text.Append(DictionaryManager.NonBackoffResult);
                }

                if (prependDictionaryId)
                {
                    text.Append(dictionaryId);
                }
                text.Append(matches[i].Text.Trim());
                listSuggestions.Add(text.ToString());
              // One builder is reused, so clearing it keeps one suggestion's text out of the next.
              text.Remove(0, text.Length);
            }                   

            // Add backoff results if needed
            if (listSuggestions.Count < numMaxMatches)
            {
                if (withBackoff)
                {
                    List<string> backoffQueries = DictionaryManager.GenerateBackoff(query);
                    for (int i = 0; i < backoffQueries.Count; i++)
                    {
                        // Each backoff query is searched with a trailing marker;
                        // AddBackoffSuggestions rebuilds the user's query around each match and
                        // stops at the cap.
                        List<AutoMatch> backoffMatches = engine.GetMatches(backoffQueries[i] + WildChar, uiMaxMatches);
                        DictionaryManager.AddBackoffSuggestions(backoffMatches, listSuggestions, query, numMaxMatches, dictionaryId, prependDictionaryId, prependBackoffIndicator);
                        // With numMaxMatches 5 and 3 exact matches, at most 2 backoff suggestions
                        // are added before this stops the loop.
                        if (listSuggestions.Count == numMaxMatches)
                        {
                            break;
                        }
                    }
                }
            }
            return listSuggestions;
        }

        /// <summary>
        /// Only a HashEngine accepts new entries: the text, with whitespace runs collapsed, is
        /// inserted with entryCount as its score, and a wild dictionary throws. Unloaded ids are
        /// ignored, and the map is read without its lock.
        /// </summary>
        public void AddToDictionary(string newEntry, byte dictionaryId, int entryCount)
        {
            if (autoSuggestEngines.ContainsKey(dictionaryId))
            {
                IAutoSuggestEngine engine;
                this.autoSuggestEngines.TryGetValue(dictionaryId, out engine);
                if (engine is HashEngine)
                {                    
                    // Normalize spaces by removing duplicate spaces in string
                    newEntry = RemoveExtraWhiteSpaces(newEntry);

                    (engine as HashEngine).InsertElement(newEntry, entryCount);
                }
                else
                {
                    throw new Exception("Cannot add entries to Wild formatted dictionaries");
                }
            }
        }
        
        /// <summary>
        /// Saves each persistable id that is loaded to the file the strategy names for it, then
        /// empties every engine, persistable or not. The engines stay in the map, so a HashEngine
        /// returns empty lists until it is reloaded.
        /// </summary>
        public void Close()
        {
            lock (this.autoSuggestEngines)
            {
                if (strategyInstance != null)
                {
                    for (int i = 0; i < strategyInstance.PersistablDictionaryIds.Count; i++)
                    {
                        byte index = strategyInstance.PersistablDictionaryIds[i];
                        IAutoSuggestEngine engine;
                        if (this.autoSuggestEngines.TryGetValue(index, out engine))
                        {
                            string fileName = this.GetDictionaryFilePath(strategyInstance.DictionaryFilenames[index]);
                            engine.Save(fileName);
                        }
                    }
                }

                foreach (IAutoSuggestEngine engine in autoSuggestEngines.Values)
                {
                    engine.UnInitialize();
                }
            }
        }
        
        /// <summary>
        /// Only the first completed Dispose calls Close; the flag is static, matching the single
        /// instance.
        /// </summary>
        public virtual void Dispose()
        {
            if (!DictionaryManager.hasBeenDisposed)
            {
                this.Close();
                DictionaryManager.hasBeenDisposed = true;
            }
        }
        
        /// <summary>
        /// Builds infix queries that drop one more leading word each step, relying on GetMatches'
        /// single spacing and trimmed start. For "new york pizza" the list is WildChar+" york
        /// pizza", WildChar+"york pizza", WildChar+" pizza", WildChar+"pizza"; the last word's own
        /// query is already present, so it is not added again. A one-word query "piz" gives only
        /// WildChar+"piz".
        /// </summary>
        private static List<string> GenerateBackoff(string query)
        {
            List<string> list = new List<string>();
            string[] words = query.Split(new char[] { ' ' });
            for (int i = 0; i < words.Length; i++)
            {
                if (words[i].Length >= 1)
                {
                    string word = words[i];
                    if (i < (words.Length - 1))
                    {
                        // Earlier words are already dropped, so the word starts the query and
                        // only that copy is replaced.
                        query = WildChar + query.Substring(word.Length);
                        list.Add(query);

                        // Dropping the marker and its space leaves the remaining words, "york
                        // pizza" in the example, as the query for the next word.
                        query = query.Replace(WildChar + " ", string.Empty);
                        list.Add(WildChar + query);
                    }
                    else
                    {
                        string lastWordQuery = WildChar + word;
                        if (!list.Contains(lastWordQuery))
                        {
                            list.Add(lastWordQuery);
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Finds the first word of backoffMatch that starts with substring. If substring ends with
        /// a space, that word counts as finished and the word after it is returned. For "best pizza
        /// place", "piz" gives "pizza", "pizza " gives "place", and "place " or "xyz" gives an
        /// empty string.
        /// </summary>
        private static string GetMatchedWordInBackoff(string substring, string backoffMatch)
        {
            string[] words = backoffMatch.Split(new char[] { ' ' });
            bool returnNextWord = false;
            if (substring.EndsWith(" ",StringComparison.Ordinal))
            {
                substring = substring.TrimEnd();
                returnNextWord = true;
            }

            for (int i = 0; i < words.Length; i++)
            {
                if (words[i].StartsWith(substring, StringComparison.Ordinal))
                {
                    if (!returnNextWord)
                    {
                        return words[i];
                    }
                    
                    if (i+1 > words.Length-1)
                    {
                        return string.Empty;
                    }
                    return words[i + 1];
                }
            }
            return string.Empty;
        }
 
        /// <summary>
        /// Turns each backoff match into a suggestion built from the user's query, skips empty
        /// results and ones already in the list, and tags the rest with BackoffResult and the id as
        /// requested. Stops as soon as the list holds numMaxMatches entries.
        /// </summary>
        private static void AddBackoffSuggestions(IList<AutoMatch> backoffMatches, IList<string> listSuggestions, string query, int numMaxMatches, byte dictionaryId, bool prependDictionaryId, bool prependBackoffIndicator)
        {
            for (int i = 0; i < backoffMatches.Count; i++)
            {
                if (listSuggestions.Count == numMaxMatches)
                {
                    return;
                }
                string backoffText = backoffMatches[i].Text.Trim();
                string newSuggestion = CreateSuggestionFromBackoff(query, backoffText);
                if (!string.IsNullOrEmpty(newSuggestion) && !IsRedundantSuggestion(prependDictionaryId, prependBackoffIndicator, listSuggestions, newSuggestion))
                {
                    StringBuilder text = new StringBuilder();
                    if (prependBackoffIndicator)
                    {
                        text.Append(DictionaryManager.BackoffResult);
                    }

                    if (prependDictionaryId)
                    {
                        text.Append(dictionaryId);                       
                    }
                    text.Append(newSuggestion);
                    listSuggestions.Add(text.ToString());
                }
            }
        }

        /// <summary>
        /// Skips one character per enabled prefix flag and compares the rest exactly: with both
        /// flags, "02new york" makes "new york" redundant. One character per flag fits a
        /// single-digit id.
        /// </summary>
        private static bool IsRedundantSuggestion(bool prependDictionaryId, bool prependBackoffIndicator, IList<string> listSuggestions, string suggestion)
        {
            int start = 0;
            if (prependDictionaryId)
            {
                start++;
            }
            
            if (prependBackoffIndicator)
            {
                start++;
            }

            for (int i = 0; i < listSuggestions.Count; i++)
            {
                if (listSuggestions[i].Substring(start).Equals(suggestion))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Replaces the query's last, partly typed word with the word it completes in backoffMatch,
        /// or appends the next word when the query ends with a space. An empty query returns the
        /// match as it is, and a match with no fitting word gives an empty string.
        /// </summary>
        private static string CreateSuggestionFromBackoff(string query, string backoffMatch)
        {
            // Remove leading and trailing spaces (if any)
            backoffMatch = backoffMatch.Trim();

            if (string.IsNullOrEmpty(query))
            {
                return backoffMatch;
            }

            string trimmedQuery = query.Trim();
            string[] querySubstring = trimmedQuery.Split(new char[] { ' ' });
            string lastSubstring;
            if (query.EndsWith(" ", StringComparison.Ordinal))
            {
                // A trailing space marks the last word as finished, so GetMatchedWordInBackoff
                // returns the word after it.
                lastSubstring = querySubstring[querySubstring.Length - 1]+" ";
            }
            else
            {
                lastSubstring = querySubstring[querySubstring.Length - 1];
            }
           
            string matchedWord = GetMatchedWordInBackoff(lastSubstring, backoffMatch);
            if (!string.IsNullOrEmpty(matchedWord))
            {
                string result;
                if(lastSubstring.EndsWith(" ", StringComparison.Ordinal))
                {
                    // For "new york pizza " and match "pizza place", the last "pizza " is at index
                    // 9, giving "new york " + "pizza " + "place".
                    int index = query.LastIndexOf(lastSubstring, StringComparison.Ordinal);

                    //get substring till the last substring
                    string beforeLastSubstring = query.Substring(0, index);
                    result = beforeLastSubstring + lastSubstring + matchedWord;
                }
                else if (querySubstring.Length > 1)
                {
                    // For "new york piz" and match "best pizza place", "piz" becomes "pizza" and
                    // the words are rejoined with single spaces into "new york pizza".
                    querySubstring[querySubstring.Length - 1] = querySubstring[querySubstring.Length - 1].Replace(lastSubstring, matchedWord);
                    StringBuilder buf = new StringBuilder();
                    for (int i = 0; i < querySubstring.Length; i++)
                    {
                        if (i != 0)
                        {
                            buf.Append(" ");
                        }
                        buf.Append(querySubstring[i]);
                    }
                    result = buf.ToString();
                }
                else
                {
                    // A single word is replaced whole: "piz" becomes "pizza".
                    result = query.Replace(lastSubstring, matchedWord);
                }
                
                return result;
            }
            return string.Empty;
        }

        /// <summary>
        /// Lower-cases the entry with the invariant culture and removes it from the recent-search
        /// and favorites engines when they are loaded. A HashEngine compares text exactly, so only
        /// copies stored in lower case are removed this way.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "The suppression is because CF doesn't support ToUpperInvariant()")]
        public void RemoveEntry(string entry)
        {
            string strLower;
            // Only recent searches and favourites are cleaned; other ids keep the entry.
            if (this.autoSuggestEngines.ContainsKey((byte)SourceName.RecentLocalSearch))
            {
                strLower = entry.ToLower(System.Globalization.CultureInfo.InvariantCulture);
                this.autoSuggestEngines[(byte)SourceName.RecentLocalSearch].RemoveEntry(strLower);
            }

            if (this.autoSuggestEngines.ContainsKey((byte)SourceName.Favorites))
            {
                string strSentence = entry.ToLower(System.Globalization.CultureInfo.InvariantCulture);
                this.autoSuggestEngines[(byte)SourceName.Favorites].RemoveEntry(strSentence);
            }
        }

        internal bool HasEngine(byte engineId)
        {
            return this.autoSuggestEngines.ContainsKey(engineId);
        }
        
        /// <summary>
        /// Registers or replaces an engine for an id in range without initializing it; null engines
        /// and ids outside the range are ignored, and the map's lock is not taken.
        /// </summary>
        internal void AddEngine(byte engineId, IAutoSuggestEngine engine)
        {
            if ((engineId > DictionaryManager.MaxDictionaryId) || (engineId < DictionaryManager.MinDictionaryId) || engine == null)
            {
                return;
            }
            this.autoSuggestEngines[engineId] = engine;
        }
    }
}
