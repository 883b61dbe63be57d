/*
 * Declares an availability check, Initialize, and LogEvent with optional parameters and a timed
 * flag.
 */
using System.Collections.Generic;

namespace TelneDor.Services.Analystics.Interface
{
    public interface IAnalysticsLogger
    {
        bool Availiable();

	    void Initialize();

	    void LogEvent(string eventId,Dictionary<string,object> parameters = null,bool timed = false);
    }
}
