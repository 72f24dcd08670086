using System;

namespace Microsoft.Search.Mobile.Utils
{
    public static class Utilities
    {
        /// <summary>
        /// Writes the exception's type and message to standard error, so the caller sees why a
        /// dictionary was not loaded.
        /// </summary>
        public static void LogException(Exception ex)
        {
            Console.Error.WriteLine(ex.GetType().FullName + ": " + ex.Message);
        }
    }
}
