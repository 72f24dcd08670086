/*
 * Wraps a native phrase-matching library behind IAutoSuggestEngine. Initialize obtains an engine
 * handle from a file path or a byte buffer and reports a zero handle as failure, and GetMatches
 * must come after it. Each query asks the library for an extraction result, then reads every
 * phrase in two calls, length first and then bytes and score. Each phrase is decoded from UTF-8
 * into an AutoMatch. The extraction result stays in the phrases field until the next query or
 * UnInitialize deletes it.
 */
using System;
using System.Text;
using Microsoft.Search.Mobile.Utils;

namespace AutoSuggestEngine
{
    public class WildEngine : IAutoSuggestEngine 
    {
    [System.Runtime.InteropServices.DllImport("belnetia_WildEngineDLL.dll", EntryPoint = "WildThingInitialize")]
    private static extern IntPtr DLL_Initialize(string fileName);

    [System.Runtime.InteropServices.DllImport("belnetia_WildEngineDLL.dll", EntryPoint = "WildThingInitializeFromBytes")]
    private static extern IntPtr DLL_Initialize(byte[] data, int length);

    [System.Runtime.InteropServices.DllImport("belnetia_WildEngineDLL.dll", EntryPoint = "WildThingUnInitialize")]
    private static extern bool DLL_UnInitialize(IntPtr handleWildEngine);

    /// <summary>
    /// cMaxMatches goes in as the cap, and GetMatches reads it back as the number of phrases to
    /// fetch from the returned result.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("belnetia_WildEngineDLL.dll", EntryPoint = "WildThingExtraction")]
    private static extern IntPtr DLL_WildThingExtraction(byte[] pbWild, UInt32 sizeWild, ref UInt32 cMaxMatches, int iScoreMin, int iScoreMax, IntPtr handleWildEngine);

    /// <summary>
    /// Gives the byte length of one phrase, so the caller can allocate the buffer that
    /// GetWildThingPhraseAtIndex then fills along with the score.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("belnetia_WildEngineDLL.dll", EntryPoint = "GetWildThingPhraseLengthAtIndex")]
    private static extern void DLL_GetWildThingPhraseLengthAtIndex(IntPtr phrases, int index, ref int lenPhrase);

    [System.Runtime.InteropServices.DllImport("belnetia_WildEngineDLL.dll", EntryPoint = "GetWildThingPhraseAtIndex")] 
    private static extern void DLL_GetWildThingPhraseAtIndex(IntPtr phrases, int index, ref int score, byte[] bytePhrase);

    [System.Runtime.InteropServices.DllImport("belnetia_WildEngineDLL.dll", EntryPoint = "WildThingExtractionDelete")]
    private static extern void DLL_WildThingExtractionDelete(IntPtr phrases);
    
        private IntPtr handleWildEngine;
        private IntPtr phrases = IntPtr.Zero;
        public WildEngine()
        {

        }
        
        public bool Initialize(String filepath)
        {
            this.handleWildEngine = DLL_Initialize(filepath);
            return this.handleWildEngine != IntPtr.Zero;
            
        }
        public void UnInitialize()
        {
            // Frees the last extraction result if one is still held, so that it is deleted once.
            DLL_UnInitialize(this.handleWildEngine);
            this.handleWildEngine = IntPtr.Zero;
            if (phrases != IntPtr.Zero)
            {
                DLL_WildThingExtractionDelete(phrases);
                phrases = IntPtr.Zero;
            }
        }
        public bool Initialize(byte[] input)
        {
            DictionaryManager.ValidateArgument("input", input);
            this.handleWildEngine = DLL_Initialize(input, input.Length);
            return this.handleWildEngine != IntPtr.Zero;
        }

        /// <summary>
        /// Passes -1 for both score bounds.
        /// </summary>
        public System.Collections.Generic.List<AutoMatch> GetMatches(String strWild, UInt32 cMaxMatches)
        {
            return GetMatches(strWild, cMaxMatches, -1, -1);
        }

        public System.Collections.Generic.List<AutoMatch> GetMatches(String strWild, UInt32 cMaxMatches, int iScoreMin, int iScoreMax)
        {

            UInt32 numMatches = cMaxMatches;
            System.Collections.Generic.List<AutoMatch> suggestions = new System.Collections.Generic.List<AutoMatch>();

            // The native side receives UTF-8 bytes and their byte count rather than the .NET
            // string, so the length is in bytes, not characters.
            byte[] pbWild = Encoding.UTF8.GetBytes(strWild);
            // Each call deletes the previous result before it stores the new one.
            if (this.phrases != IntPtr.Zero)
            {
                DLL_WildThingExtractionDelete(this.phrases);
            }
            this.phrases = DLL_WildThingExtraction(pbWild, (System.UInt32)pbWild.Length, ref numMatches, iScoreMin, iScoreMax, this.handleWildEngine);

            if (phrases != IntPtr.Zero)
            {
                if (numMatches > 0)
                {
                    // numMatches now holds the count written back by the extraction call, which
                    // drives this loop.
                    for (int i = 0; i < numMatches; i++)
                    {
                        int lenphrase = 0, score = 0;
                        DLL_GetWildThingPhraseLengthAtIndex(phrases, i, ref lenphrase);
                        byte[] bytephrase = new byte[lenphrase];

                        DLL_GetWildThingPhraseAtIndex(phrases, i, ref score, bytephrase);

                        AutoMatch match = new AutoMatch();
                        match.Score = score;
						// Decodes exactly lenphrase bytes from the buffer sized by the length
						// call.
						match.Text = Encoding.UTF8.GetString(bytephrase, 0, lenphrase);
                        suggestions.Add(match);
                    }
                }
            }

            return suggestions;

        }

        public void Save(string filePath)
        {

            // Always throws, so callers must not rely on saving this engine.
            throw new NotSupportedException();
        }

        public bool RemoveEntry(string entry)
        {
            // Reports that nothing was removed, without calling into the native library.
            return false;
        }

    }
}
