/*
 * Holds one achievement as plain data. The constructor is private, so instances come only from the
 * three static factories. Each factory fills the shared text fields and sets a private kind, which
 * callers read through the Is...Achievement properties. Integer and Float achievements also name a
 * progress stat and carry a min/max range for their own number type. They zero the range of the
 * other type. Boolean achievements get an empty progress stat and keep the full-range defaults.
 */
using UnityEngine;

namespace ZENTAVIO
{
    [System.Serializable]
    public class Achievement
    {
        /// <summary>
        /// The kind decides which range pair has meaning. Boolean uses neither, Integer uses the
        /// int bounds and Float uses the float bounds.
        /// </summary>
        private enum AchievementType {
            Boolean,
            Integer,
            Float
        }
        
        /// <summary>
        /// When true, the achievement is marked hidden. Every factory sets it from its optional
        /// last argument, which defaults to false.
        /// </summary>
        public bool hidden = false;
        
        /// <summary>
        /// Boolean by default, so an instance stays a Boolean achievement unless the Integer or
        /// Float factory changes the kind.
        /// </summary>
        private AchievementType achievementType = AchievementType.Boolean;

        public bool IsBooleanAchievement
        {
            get { return achievementType == AchievementType.Boolean; }
        }
        
        public bool IsIntegerAchievement
        {
            get { return achievementType == AchievementType.Integer; }
        }
        
        public bool IsFloatAchievement
        {
            get { return achievementType == AchievementType.Float; }
        }
        
        public string identifier    = string.Empty;
        public string name          = string.Empty;
        public string description   = string.Empty;
        /// <summary>
        /// Name of the user stat that tracks progress. BaseUserStatsProvider registers a default
        /// stat under this name for Integer and Float achievements, starting at the achievement's
        /// minimum.
        /// </summary>
        public string progressStat  = string.Empty;

        /// <summary>
        /// The defaults span the whole int range. The Integer factory overwrites them with the
        /// caller's bounds, and the Float factory sets both to 0.
        /// </summary>
        public int minIntegerValue  = System.Int32.MinValue;
        public int maxIntegerValue  = System.Int32.MaxValue;
        
        public float minFloatValue  = System.Single.MinValue;
        public float maxFloatValue  = System.Single.MaxValue;

        /// <summary>
        /// Private so that every instance is created through a factory and so always has its kind
        /// set.
        /// </summary>
        private Achievement() {}

        public static Achievement Boolean( string identifier, string name, string description, bool hidden = false )
        {
            Achievement boolAch = new Achievement();
            boolAch.identifier      = identifier;
            boolAch.name            = name;
            boolAch.description     = description;
            // Boolean achievements have no progress stat. The empty string here is what tells them
            // apart from the numeric kinds.
            boolAch.progressStat    = string.Empty;
            boolAch.hidden          = hidden;
            
            boolAch.achievementType = AchievementType.Boolean;
            
            return boolAch;
        }

        public static Achievement Integer( string identifier, string name, string description, string progressStat, int minIntegerValue, int maxIntegerValue, bool hidden = false )
        {
            Achievement intAch = new Achievement();
            intAch.identifier           = identifier;
            intAch.name                 = name;
            intAch.description          = description;
            intAch.progressStat         = progressStat;
            intAch.minIntegerValue      = minIntegerValue;
            intAch.maxIntegerValue      = maxIntegerValue;
            // The chained assignment sets both float bounds to 0, so an Integer achievement
            // carries no float range.
            intAch.minFloatValue = intAch.maxFloatValue = 0f;
            intAch.hidden               = hidden;
            
            intAch.achievementType      = AchievementType.Integer;
            
            return intAch;
        }
        
        public static Achievement Float( string identifier, string name, string description, string progressStat, float minFloatValue, float maxFloatValue, bool hidden = false )
        {
            Achievement floatAch = new Achievement();
            floatAch.identifier     = identifier;
            floatAch.name           = name;
            floatAch.description    = description;
            floatAch.progressStat   = progressStat;
            floatAch.minFloatValue  = minFloatValue;
            floatAch.maxFloatValue  = maxFloatValue;
            // Likewise sets both int bounds to 0, so a Float achievement carries no integer range.
            floatAch.minIntegerValue = floatAch.maxIntegerValue = 0;
            floatAch.hidden         = hidden;
            
            floatAch.achievementType = AchievementType.Float;
            
            return floatAch;
        }
    }
}
