using System.Collections.Generic;
using TelneDor.Core;
using TelneDor.Services.Analystics.Interface;

namespace TelneDor.Services.Analystics
{
    /// <summary>
    /// The game's analytics: sends each event to every available logger. The loggers are the IAnalysticsLogger
    /// components on the same object; each is initialized once, before the first event.
    /// </summary>
    public class AnalysticManager : Manager<AnalysticManager>
    {
        private IAnalysticsLogger[] _loggers;

        public void LogEvent(string eventId, Dictionary<string, object> parameters = null, bool timed = false)
        {
            if (_loggers == null)
            {
                _loggers = GetComponents<IAnalysticsLogger>();
                foreach (var logger in _loggers)
                {
                    logger.Initialize();
                }
            }

            foreach (var logger in _loggers)
            {
                if (logger.Availiable())
                {
                    logger.LogEvent(eventId, parameters, timed);
                }
            }
        }
    }
}
