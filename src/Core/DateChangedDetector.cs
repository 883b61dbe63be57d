/*
 * Detects a changed device clock by storing an estimated boot moment, current UTC time minus
 * uptime, in PlayerPrefs. ValidateDate records that estimate, and IsDateSameSinceLastValidation
 * checks whether a fresh estimate still lies within ten seconds of it.
 */
using System;
using UnityEngine;

#pragma warning disable 0618

namespace TelneDor.Core
{

    public class DateChangedDetector
    {
        private const int _defaultTimeThreshold = 10;
        private const string _appDateTimeBoot = "AppDateTimeBoot";

        private DateTime _lastTrustableBootTime;

        public DateChangedDetector()
        {
            // With no stored or parsable value, TryParse leaves DateTime.MinValue, so the check
            // fails until ValidateDate is called.
            DateTime.TryParse(PlayerPrefs.GetString(_appDateTimeBoot), out _lastTrustableBootTime);
        }

        public void ValidateDate()
        {
            _lastTrustableBootTime = GetUtcBootTime();
            PlayerPrefs.SetString(_appDateTimeBoot, _lastTrustableBootTime.ToString());
        }

        public bool IsDateSameSinceLastValidation()
        {
            // Example: moving the clock one hour ahead shifts the estimate by 3600 seconds, so
            // this returns false. A device restart also moves the boot moment, with the same
            // result.
            return Math.Abs((_lastTrustableBootTime - GetUtcBootTime()).TotalSeconds) < _defaultTimeThreshold;
        }

        private DateTime GetUtcBootTime()
        {
            // Now less the time since the device started: it stays put until the clock is changed.
            return DateTime.UtcNow - TimeSpan.FromMilliseconds(Environment.TickCount64);
        }
    }
}
