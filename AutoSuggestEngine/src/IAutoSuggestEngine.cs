/*
 * Contract for a suggestion engine: initialize it from a file or bytes, query matches, save,
 * remove entries and release it.
 */
using System.Collections.Generic;

namespace AutoSuggestEngine
{
    public interface IAutoSuggestEngine
    {
        bool Initialize(string filepath);
        bool Initialize(byte[] input);
        void UnInitialize();
        List<AutoMatch> GetMatches(string query, uint numMatches);
        void Save(string filePath);

        bool RemoveEntry(string entry);
    }
}
