using System;

namespace TelneDor.Utilities
{
    /// <summary>
    /// Compares strings ordinally, ignoring case.
    /// </summary>
    public static class StringOrdinalIgnoreCaseComparer
    {
        public static readonly StringComparer Default = StringComparer.OrdinalIgnoreCase;
    }
}
