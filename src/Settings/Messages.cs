using System;

namespace Common.Settings
{
    /// <summary>
    /// Numbered lookups of the program's hidden string table. The table belongs to the program
    /// and is not part of this source, and it is not decoded here, so every lookup throws.
    /// </summary>
    public class Messages
    {
        public static string GetMessage(int id)
        {
            throw new NotSupportedException("String table entry " + id + " is not available in this library.");
        }
    }
}
