using System;

namespace TelneDor.Core
{
	/// <summary>
	/// UtcNow is accurate only once Validated is true; OnValidationChanged passes the new status as
	/// its bool, so read it before trusting the time.
	/// </summary>
	public interface IAppDataTime
	{
		/// <summary>Called when the validation status changes.</summary>
		event Action<bool> OnValidationChanged;

		/// <summary>Return the current UTC time (time valid as a GMT+0 time).</summary>
		DateTime UtcNow { get; }

		/// <summary>Return whether the app time has been validated (has enough data to return accurate time).</summary>
		bool Validated { get; }

		/// <summary>Enables or disables this app time from looking at the server for time synchronization.</summary>
		bool IsEnabled { get; set; }
	}
}
