/*
 * Reads the current UTC time from DateTime.UtcNow for the app's code.
 */
using System;

namespace TelneDor.Core
{
    public static class AppDateTime
    {
        /// <summary>The current UTC time.</summary>
        public static DateTime UtcNow
        {
            get { return DateTime.UtcNow; }
        }
    }
}
