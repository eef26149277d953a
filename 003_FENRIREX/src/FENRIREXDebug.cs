/*
 * Filters messages sent to Unity's Debug console by comparing the shared static DebugLevel against
 * two thresholds. Warnings and unflagged logs need a level above NormalLogs. Errors, exceptions
 * and logs flagged isNormal need only a level above CriticalErrorLogsOnly.
 */
using UnityEngine;


namespace FENRIREX
{
    public static class FENRIREXDebug
    {
        /// <summary>
        /// Every caller shares this one level. The setter is internal, so only code in this
        /// assembly can change it, and until then it holds the enum's default value.
        /// </summary>
        public static DebugLogLevels DebugLevel
        {
            internal set;
            get;
        }


        public static void Log(object message, bool isNormal = false)
        {
            // A log flagged isNormal passes at a lower level than an unflagged one. With isNormal
            // false, only a level above NormalLogs prints the message.
            if (DebugLevel > DebugLogLevels.NormalLogs || (isNormal && (DebugLevel > DebugLogLevels.CriticalErrorLogsOnly)))
            {
                Debug.Log(message);
            }
        }

        /// <summary>
        /// Unlike the overload above, isNormal has no default here, so callers that pass a context
        /// must pass it explicitly.
        /// </summary>
        public static void Log(object message, Object context, bool isNormal)
        {
            if (DebugLevel > DebugLogLevels.NormalLogs || (isNormal && (DebugLevel > DebugLogLevels.CriticalErrorLogsOnly)))
            {
                Debug.Log(message, context);
            }
        }

        public static void LogWarning(object message)
        {
            if (DebugLevel > DebugLogLevels.NormalLogs)
            {
                Debug.LogWarning(message);
            }
        }

        public static void LogWarning(object message, Object context)
        {
            if (DebugLevel > DebugLogLevels.NormalLogs)
            {
                Debug.LogWarning(message, context);
            }
        }

        public static void LogError(object message)
        {
            if (DebugLevel > DebugLogLevels.CriticalErrorLogsOnly)
            {
                Debug.LogError(message);
            }
        }

        public static void LogError(object message, Object context)
        {
            if (DebugLevel > DebugLogLevels.CriticalErrorLogsOnly)
            {
                Debug.LogError(message, context);
            }
        }

        public static void LogException(System.Exception exception)
        {
            if (DebugLevel > DebugLogLevels.CriticalErrorLogsOnly)
            {
                Debug.LogException(exception);
            }
        }

        public static void LogException(System.Exception exception, Object context)
        {
            if (DebugLevel > DebugLogLevels.CriticalErrorLogsOnly)
            {
                Debug.LogException(exception, context);
            }
        }
    }
}
