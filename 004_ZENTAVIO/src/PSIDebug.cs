using UnityEngine;

namespace ZENTAVIO{
	/// <summary>
	/// Sets the type of logging done by the platform service
	/// </summary>
	public enum DebugLogLevels{
		/// <summary>
		/// No logging.
		/// </summary>
		None=1,
		/// <summary>
		/// Normal Unity logging: errors and exceptions.
		/// </summary>
		Normal=2,
		/// <summary>
		/// All logging, including warnings an non-exception logs.
		/// </summary>
		All=3
	}

	/// <summary>
	/// Replaces Unity's Debug class, wraps it and offers more control.
	/// </summary>
	public static class PSIDebug {

		/// <summary>
		///	The type of logging to be performed.
		/// </summary>
		/// <value>The debug level.</value>
		public static DebugLogLevels DebugLevel {get; internal set;}

		public static void Log (object message, bool isNormal=false)
		{
			// Plain logs appear only at All, or at Normal when isNormal is true.
			if(DebugLevel==DebugLogLevels.All || (isNormal&&DebugLevel==DebugLogLevels.Normal))
				Debug.Log (message);
		}


		
		public static void Log (object message, Object context, bool isNormal=false)
		{
			if(DebugLevel==DebugLogLevels.All || (isNormal&&DebugLevel==DebugLogLevels.Normal)) 
				Debug.Log (message,context);
		}

		public static void LogWarning (object message)
		{
			// Warnings appear only at All.
			if(DebugLevel==DebugLogLevels.All)
				Debug.LogWarning (message);
		}
		
		public static void LogWarning (object message, Object context)
		{
			if(DebugLevel==DebugLogLevels.All)
				Debug.LogWarning (message,context);
		}
		
		public static void LogError (object message)
		{
			// Relies on None being the lowest defined level (1). An unassigned DebugLevel is 0,
			// which is below None, so nothing is logged until a level is set.
			if ((int)DebugLevel>(int)DebugLogLevels.None)
				Debug.LogError (message);
		}
		
		public static void LogError (object message, Object context)
		{
			if ((int)DebugLevel>(int)DebugLogLevels.None)
				Debug.LogError (message,context);
		}

		public static void LogException (System.Exception exception)
		{
			if ((int)DebugLevel>(int)DebugLogLevels.None)
				Debug.LogException (exception);
		}
		
		public static void LogException (System.Exception exception, Object context)
		{
			if ((int)DebugLevel>(int)DebugLogLevels.None)
				Debug.LogException (exception,context);
		}

	}
}
