/*
 * Holds suggestions in two in-memory indexes keyed by short leading substrings: the prefix index
 * by the first up to maxKeyLength characters of each text, and the infix index by the same of
 * every tail that follows a space. Lists under keys shorter than maxKeyLength keep at most
 * maxExtractions matches, lists under full-length keys at most maxHistory. Encode builds the
 * indexes from a tab-separated text file and calls Save, whose binary layout Initialize reads
 * back; InitializeDefault gives empty indexes with fixed limits. GetMatches looks up a key and,
 * for queries longer than the key, filters that key's list by the whole query, while InsertElement
 * and RemoveEntry edit both indexes in place.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace AutoSuggestEngine
{
    public class HashEngine : IAutoSuggestEngine
    {
        #region Public methods

        /// <summary>
        /// Builds both indexes from lines of the form score&lt;TAB&gt;text and then writes the
        /// binary form into outputDir, under the input's name with the .hash extension.
        /// </summary>
        public void Encode(string filename, string outputDir, int maxKeyLength, int maxExtractions, int maxHistory)
        {
            m_maxKeyLength = maxKeyLength;
            m_maxExtractions = maxExtractions;
            m_maxHistory = maxHistory;

            m_dictPrefix = new Dictionary<string, List<AutoMatch>>();   // matches autosuggests prefixes
            m_dictInfix = new Dictionary<string, List<AutoMatch>>();    // matches autosuggests suffixes

            using (StreamReader streamReader = new StreamReader(filename))
            {
                string line;
                while ((line = streamReader.ReadLine()) != null)
                {
                    // Each line must hold exactly one tab, with the score before it and the text
                    // after; any other line aborts the whole encode with an exception.
                    string[] tokens = line.Split(new[] { '\t' });
                    if (tokens.Length != 2)
                    {
                        throw new Exception("Error in data file: '" + line + "'");
                    }
                    AutoMatch automatch = new AutoMatch();
                    // Scores are parsed with the invariant culture; a non-numeric score throws
                    // FormatException.
                    automatch.Score = Convert.ToInt32(tokens[0], System.Globalization.CultureInfo.InvariantCulture);
                    automatch.Text = tokens[1].Trim();
                    string str = automatch.Text;

                    // The whole text goes into the prefix index.
                    AddToDict(m_dictPrefix, automatch, str);

                    int pos = 0;
                    // Every tail after a space goes into the infix index: "new york pizza" adds
                    // "york pizza" and "pizza".
                    while ((pos = str.IndexOf(' ', pos)) != -1)
                    {
                        pos++;
                        string strAfterSpace = str.Substring(pos);
                        AddToDict(m_dictInfix, automatch, strAfterSpace);
                    }
                }                    
                    
            }  

            // Input "data.txt" becomes "data.hash" in outputDir.
            this.Save(Path.Combine(outputDir, Path.GetFileNameWithoutExtension(filename) + ".hash"));
        }

        /// <summary>
        /// Writes the three limits, then the prefix index and then the infix index, each as a key
        /// count followed by key, match count, and score and text per match. BinaryWriter stores
        /// strings length-prefixed, and FileMode.Create replaces any existing file.
        /// Initialize(Stream) reads this layout back.
        /// </summary>
        public void Save(string filename)
        {                        
            using (Stream stream = System.IO.File.Open(filename, FileMode.Create))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(m_maxKeyLength);
                    writer.Write(m_maxExtractions);
                    writer.Write(m_maxHistory);

                    // prefixes
                    writer.Write(m_dictPrefix.Count);
                    foreach (KeyValuePair<string, List<AutoMatch>> pair in m_dictPrefix)
                    {
                        writer.Write(pair.Key);
                        writer.Write(pair.Value.Count);
                        foreach (AutoMatch automatch in pair.Value)
                        {
                            writer.Write(automatch.Score);
                            writer.Write(automatch.Text);
                        }
                    }
                    // suffixes
                    writer.Write(m_dictInfix.Count);
                    foreach (KeyValuePair<string, List<AutoMatch>> pair in m_dictInfix)
                    {
                        writer.Write(pair.Key);
                        writer.Write(pair.Value.Count);
                        foreach (AutoMatch automatch in pair.Value)
                        {
                            writer.Write(automatch.Score);
                            writer.Write(automatch.Text);
                        }
                    }                    				
                }               
            }            
        }

        /// <summary>
        /// Puts the trimmed text, scored countElement, at the front of every list it belongs to.
        /// Any older copy with the same text is removed first, whatever its score, so the entry
        /// appears once per key; the front position does not depend on the score.
        /// </summary>
        public void InsertElement(string strElement, int countElement)
        {
            // Add single element to dictionary
            AutoMatch automatch = new AutoMatch();
            automatch.Score = countElement;
            automatch.Text = strElement.Trim();

            // Remove in prefixes
            RemoveInDict(m_dictPrefix, automatch, automatch.Text);
            // With maxKeyLength 2, "new york" goes to the front under the prefix keys "", "n" and
            // "ne".
            InsertInDict(m_dictPrefix, automatch, automatch.Text);

            // Remove and insert in infixes
            int pos = 0;
            // For the same text the infix index gets "york" under "", "y" and "yo".
            while ((pos = automatch.Text.IndexOf(' ', pos)) != -1)
            {
                pos++;
                string strAfterSpace = automatch.Text.Substring(pos);
                RemoveInDict(m_dictInfix, automatch, strAfterSpace);
                InsertInDict(m_dictInfix, automatch, strAfterSpace);
            }
        }

        /// <summary>
        /// Removes every match with this text, at any score, from all keys the text and its tails
        /// fall under, and always returns true.
        /// </summary>
        public bool RemoveEntry(string entry)
        {
            AutoMatch automatch = new AutoMatch();
            automatch.Score = 0;
            automatch.Text = entry.Trim();
            // Search prefixes, remove matching entries
            RemoveInDict(m_dictPrefix, automatch, automatch.Text);

            int index = automatch.Text.IndexOf(' ');
            if (index != -1)
            {
                AutoMatch automatch2 = new AutoMatch();
                automatch2.Score = 0;
                // Remove multi-word queries from one word prefix search.
                automatch2.Text = automatch.Text.Substring(0, index);
                // Removes matches whose whole text is the first word ("new" for "new york") from
                // that word's prefix keys; the next line does the same in the infix index.
                RemoveInDict(m_dictPrefix, automatch2, automatch2.Text);
                // Remove one word entries from one word prefix search.
                RemoveInDict(m_dictInfix, automatch2, automatch2.Text);
            }
            // Search suffixes; remove matching entries
            int pos = 0;
            // Mirrors InsertElement's tail loop, so every infix copy of the text is removed.
            while ((pos = automatch.Text.IndexOf(' ', pos)) != -1)
            {
                pos++;
                string strAfterSpace = automatch.Text.Substring(pos);
                RemoveInDict(m_dictInfix, automatch, strAfterSpace);
            }
            return true;
        }

        /// <summary>
        /// Adds the match under each prefix of str of length 0 up to maxKeyLength, stopping early
        /// for shorter text: with maxKeyLength 2, "pizza" uses "", "p" and "pi", and "a" uses ""
        /// and "a". Lists fill in call order, so once a key is full, later entries are left out
        /// whatever their score.
        /// </summary>
        private void AddToDict(Dictionary<string, List<AutoMatch>> dict, AutoMatch automatch, string str)
        {
            for (int i = 0; i <= m_maxKeyLength; i++)
            {
                if (i > str.Length)
                {
                    break;
                }
                string key = str.Substring(0, i);

                if (!dict.ContainsKey(key))
                {
                    dict[key] = new List<AutoMatch>();
                }
                // Append while the list for this key is below its threshold.
                if ((i == m_maxKeyLength && dict[key].Count < m_maxHistory) || (i < m_maxKeyLength && dict[key].Count < m_maxExtractions))
                {
                    dict[key].Add(automatch);
                }
            }
        }

        /// <summary>
        /// Walks each list backwards so RemoveAt does not skip the element that moves into the
        /// freed slot; matches on text only and removes every copy.
        /// </summary>
        private void RemoveInDict(Dictionary<string, List<AutoMatch>> dict, AutoMatch automatch, string str)
        {
            for (int i = 0; i <= m_maxKeyLength; i++)
            {
                if (i > str.Length)
                {
                    break;
                }
                string key = str.Substring(0, i);

                List<AutoMatch> list = null;
                if (dict.TryGetValue(key, out list))
                {
                   for (int j = list.Count-1; j >= 0; j--)
                    {
                        if (list[j].Text == automatch.Text)
                        {
                            list.RemoveAt(j);                             
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same keys as AddToDict, but the newest match goes to the front and a full list loses its
        /// last entry.
        /// </summary>
        private void InsertInDict(Dictionary<string, List<AutoMatch>> dict, AutoMatch automatch, string str)
        {
            for (int i = 0; i <= m_maxKeyLength; i++)
            {
                if (i > str.Length)
                {
                    break;
                }
                string key = str.Substring(0, i);

                if (!dict.ContainsKey(key))
                {
                    dict[key] = new List<AutoMatch>();
                }
                // Insert autosuggest at the beginning and remove the last element if it exceeds the 
                // maximum threshold value.
                dict[key].Insert(0, automatch);
                // With maxExtractions 10, an 11th entry under a short key removes the one at index
                // 10, the last after the insert.
                if (i == m_maxKeyLength && dict[key].Count > m_maxHistory)
                {
                    dict[key].RemoveAt(m_maxHistory);
                }
                else if (i < m_maxKeyLength && dict[key].Count > m_maxExtractions)
                {
                    dict[key].RemoveAt(m_maxExtractions);
                }
            }
        }
        
        /// <summary>
        /// A null array returns false; otherwise the bytes are read as a Save file, and an empty
        /// array gives the default limits.
        /// </summary>
        public bool Initialize(byte[] input)
        {
            bool result;
            if (input != null)
            {
                using (MemoryStream inputStream = new MemoryStream(input))
                {
                    result = Initialize(inputStream);
                }
            }
            else
            {
                return false;
            }
            return result;
        }

        /// <summary>
        /// A missing file returns false instead of throwing.
        /// </summary>
        public bool Initialize(string filename)
        {
            bool result;
            if (System.IO.File.Exists(filename))
            {
                using (System.IO.Stream stream = System.IO.File.Open(filename, FileMode.Open))
                {                    
                    result = Initialize(stream);                    
                }
            }
            else
            {
                return false;
            }
            return result;
        }

        /// <summary>
        /// Needs a query ending with the wild marker and at most maxExtractions requested matches,
        /// else throws. A query that also starts with the marker, other than the marker alone, is
        /// an infix search merged with a prefix search; anything else is a prefix search. Prefix
        /// results keep list order, and merged results are sorted by score.
        /// </summary>
        public List<AutoMatch> GetMatches(string strWild, uint cMaxMatches)
        {
            List<AutoMatch> list = null;
            // Same marker as DictionaryManager.WildChar.
            if (!strWild.EndsWith("\x001A", StringComparison.Ordinal))
            {
                throw new Exception("Incorrect query format");
            }
            if (cMaxMatches > m_maxExtractions)
            {
                throw new Exception("Too many matches requested");
            }
            
            if (strWild.StartsWith("\x001A", StringComparison.Ordinal) && strWild != "\x001A")
            {
                string strAnyQuery;
                // Remove any extra spaces
                if (strWild[1] == ' ')
                {
                    // A space after the leading marker is dropped with both markers: WildChar+"
                    // york pizza"+WildChar yields "york pizza", as WildChar+"york pizza"+WildChar
                    // does.
                    strAnyQuery = strWild.Substring(2, strWild.Length - 3);
                }
                else
                {
                    strAnyQuery = strWild.Substring(1, strWild.Length - 2);
                }
                string strKey;
                // Keys are at most maxKeyLength long, so a longer query is looked up by its first
                // maxKeyLength characters.
                if (strAnyQuery.Length >= m_maxKeyLength)
                {
                    strKey = strAnyQuery.Substring(0, m_maxKeyLength);
                }
                else
                {
                    strKey = strAnyQuery;
                }
                List<AutoMatch> listRes = null;
                // An unknown key gives no infix matches, but prefix matches are still added below.
                if (!m_dictInfix.TryGetValue(strKey, out listRes))
                {
                    list = new List<AutoMatch>();
                }
                else if (strAnyQuery.Length < m_maxKeyLength)
                {
                    // A query shorter than the key length is the key itself, so the stored list is
                    // already exact and only needs truncating.
                    list = new List<AutoMatch>(listRes);
                    if (list.Count > cMaxMatches)
                    {
                        list.RemoveRange((int)cMaxMatches, list.Count - (int)cMaxMatches);
                    }
                }
                else
                {
                    // Longer queries filter the key's list by containment anywhere in the text:
                    // with maxKeyLength 2, "york" looks under "yo" and keeps texts containing
                    // "york". Only the entries stored under the key, at most maxHistory, can be
                    // found.
                    list = new List<AutoMatch>();
                    foreach (AutoMatch amatch in listRes)
                    {
                        if (amatch.Text.IndexOf(strAnyQuery, System.StringComparison.Ordinal) != -1)
                        {
                            list.Add(amatch);
                            if (list.Count == cMaxMatches)
                            {
                                break;
                            }
                        }
                    }
                }

                // Dropping the leading marker turns the query into a prefix search for the same
                // text; both lists are merged, sorted by descending score through
                // AutoMatch.CompareTo, and cut to cMaxMatches.
                list.AddRange(GetMatches(strWild.Substring(1, strWild.Length - 1), cMaxMatches));
                list.Sort();
                if (list.Count > cMaxMatches)
                {
                    list.RemoveRange((int)cMaxMatches, list.Count - (int)cMaxMatches);
                }
            }
            else
            {
                // Remove WildChar
                string strPrefixQuery = strWild.Substring(0, strWild.Length - 1);
                string strKeyPrefix;
                if (strPrefixQuery.Length >= m_maxKeyLength)
                {
                    strKeyPrefix = strPrefixQuery.Substring(0, m_maxKeyLength);
                }
                else
                {
                    strKeyPrefix = strPrefixQuery;
                }
                List<AutoMatch> listResPrefix = null;
                // The marker alone gives an empty query and the key "", whose list holds the
                // entries AddToDict and InsertInDict stored under the empty key.
                if (!m_dictPrefix.TryGetValue(strKeyPrefix, out listResPrefix))
                {
                    return new List<AutoMatch>();
                }
                if (strPrefixQuery.Length < m_maxKeyLength)
                {
                    list = new List<AutoMatch>(listResPrefix);
                    if (list.Count > cMaxMatches)
                    {
                        list.RemoveRange((int)cMaxMatches, list.Count - (int)cMaxMatches);
                    }
                }
                else
                {
                    // Longer queries keep only texts that start with the whole query, up to
                    // cMaxMatches, in list order.
                    list = new List<AutoMatch>();
                    foreach (AutoMatch amatch in listResPrefix)
                    {
                        if (amatch.Text.StartsWith(strPrefixQuery, StringComparison.Ordinal))
                        {
                            list.Add(amatch);
                            if (list.Count == cMaxMatches)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return list;
        }

        #endregion Public methods
        #region Internal methods

        internal void InitializeDefault()
        {
            // This method only need to be called if the engine is not loaded with a dictionary, otherwise Initialize will be called 
            m_maxKeyLength = 2;
            m_maxExtractions = 10;
            m_maxHistory = 10;

            m_dictPrefix = new Dictionary<string, List<AutoMatch>>();   // matches autosuggests prefixes
            m_dictInfix = new Dictionary<string, List<AutoMatch>>();    // matches autosuggests suffixes
        }
        
        #endregion Internal methods
        
        #region Constructor
        
        public HashEngine()
        {
        }
        
        #endregion

        #region Private Methods

        /// <summary>
        /// Reads the layout Save writes; an empty stream gives InitializeDefault's limits and empty
        /// indexes. Negative limits, maxHistory below maxExtractions or a list longer than its
        /// key's cap throw, and a truncated stream makes BinaryReader throw;
        /// DictionaryManager.LoadDictionary logs such failures and drops the id.
        /// </summary>
        private bool Initialize(Stream input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            if (input.Length == 0)
            {
                this.InitializeDefault();
                return true;
            }
            using (BinaryReader reader = new BinaryReader(input))
            {
                m_maxKeyLength = reader.ReadInt32();
                m_maxExtractions = reader.ReadInt32();
                m_maxHistory = reader.ReadInt32();

                if (m_maxKeyLength < 0 || m_maxExtractions < 0 || m_maxHistory < 0 || m_maxHistory < m_maxExtractions)
                {
                    throw new Exception("Corrupt stream");
                }

                //prefixes
                m_dictPrefix = new Dictionary<string,List<AutoMatch>>();
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    string key = reader.ReadString();
                    int valueCount = reader.ReadInt32();
                    // Each list has to be within the cap for its key length; RemoveEntry can leave
                    // it empty.
                    if (valueCount < 0 || (key.Length < m_maxKeyLength && valueCount > m_maxExtractions) 
                        || valueCount > m_maxHistory)
                    {
                        // With maxKeyLength 2, maxExtractions 10 and maxHistory 20, eleven matches
                        // under "n" or 21 under "ne" are rejected.
                        throw new Exception("Corrupt stream");
                    }

                    List<AutoMatch> values = new List<AutoMatch>();
                    for (int j = 0; j < valueCount; j++)
                    {
                        AutoMatch automatch = new AutoMatch();
                        automatch.Score = reader.ReadInt32();
                        automatch.Text = reader.ReadString();
                        values.Add(automatch);
                    }
                    m_dictPrefix[key] = new List<AutoMatch>(values);
                }
                
                //infixes
                m_dictInfix = new Dictionary<string, List<AutoMatch>>();
                count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    string key = reader.ReadString();
                    int valueCount = reader.ReadInt32();
                    // Same caps as for the prefix index.
                    if (valueCount < 0 || (key.Length < m_maxKeyLength && valueCount > m_maxExtractions) || valueCount > m_maxHistory)
                    {
                        throw new Exception("Corrupted stream");
                    }
                    
                    List<AutoMatch> values = new List<AutoMatch>();
                    for (int j = 0; j < valueCount; j++)
                    {
                        AutoMatch automatch = new AutoMatch();
                        automatch.Score = reader.ReadInt32();
                        automatch.Text = reader.ReadString();
                        values.Add(automatch);
                    }
                    m_dictInfix[key] = new List<AutoMatch>(values);
                }                                
            }
            
            return true;
        }

        /// <summary>
        /// Empties both indexes but keeps the limits, so Save then writes the limits with zero
        /// counts and GetMatches returns empty lists until Initialize runs again.
        /// </summary>
        public void UnInitialize()
        {
            // Clear the input structures in this engine
            if (m_dictPrefix != null)
            {
                m_dictPrefix.Clear();
            }
            if (m_dictInfix != null)
            {
                m_dictInfix.Clear();
            }
        }
        #endregion Private Methods

        #region Private Fields

        /// <summary>
        /// All three limits stay -1 until Encode, Initialize or InitializeDefault sets them.
        /// maxKeyLength is the longest key; maxExtractions caps lists under shorter keys and the
        /// number of matches a query may request; maxHistory caps lists under full-length keys.
        /// </summary>
        private int m_maxKeyLength = -1;
        private int m_maxExtractions = -1;
        private int m_maxHistory = -1;
        /// <summary>
        /// Each map sends a key to its list of matches, newest first after InsertElement and in
        /// load order otherwise; the infix map is keyed by text that follows a space.
        /// </summary>
        private Dictionary<string, List<AutoMatch>> m_dictPrefix = null; // matches autosuggests prefixes
        private Dictionary<string, List<AutoMatch>> m_dictInfix = null;  // matches autosuggests suffixes
        #endregion Private Fields
    }
}
