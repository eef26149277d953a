using UnityEngine;

namespace ZENTAVIO
{
		/// <summary>
		/// A stat that holds information about the game progression, either it's a number or a float.
		/// </summary>
		[System.Serializable]
		public class UserStat
		{
				/// <summary>
				/// The name of this instance. Used to find the instance with it's methods.
				/// </summary>
				[SerializeField]
				private string
						name;
		/// <summary>
		/// The name of this instance. Used to find the instance with it's methods.
		/// </summary>
		public string Name {
						get {
								return name;
						}
				}

				[SerializeField]
				private string
						playerIdentifier;
		/// <summary>
		/// The internal player identifier for this stat.
		/// </summary>
		public string PlayerIdentifier {
						get {
								return playerIdentifier;
						}
				}
		[SerializeField]
				private bool
						isInteger;
		/// <summary>
		/// Whether the stat is a integer (as opposed to a float).
		/// </summary>
		public bool IsInteger {
						get {
								return isInteger;
						}
				}
		/// <summary>
		/// Whether the stat is a float (as opposed to an int).
		/// </summary>
		public bool IsFloat {
						get {
								return !IsInteger;
						}
				}
		[SerializeField]
				private bool
						isIncrementOnly;
		/// <summary>
		/// Whether the stat is increment only, i.e., it can never go down.
		/// </summary>
		/// <value><c>true</c> if this instance is increment only; otherwise, <c>false</c>.</value>
		public bool IsIncrementOnly {
						get {
								return isIncrementOnly;
						}
				}
				/// <summary>
				/// The value is kept as text, so one serialized field holds either kind. isInteger
				/// only selects which getter interprets it.
				/// </summary>
				[SerializeField]
				private string
						value=string.Empty;

		/// <summary>
		/// Initializes a new instance of the ZENTAVIO.UserStat class. Basically used for serialization purposes, and should not be called manually.
		/// </summary>
		public UserStat (){}
		/// <summary>
		/// Initializes a new instance of the ZENTAVIO.UserStat class.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="playerIdentifier">Player identifier.</param>
		/// <param name="incrementOnly">If set to <c>true</c> increment only.</param>
		public UserStat(string name,string playerIdentifier, bool incrementOnly)
		{
			this.name=name;
			this.playerIdentifier=playerIdentifier;
			// isInteger stays false, so a stat built this way reads as a float. Its empty value
			// reads as 0.
			this.isIncrementOnly=incrementOnly;
		}

				/// <summary>
				/// Create an instance that will hold an integer value.
				/// </summary>
				/// <param name="name">The name of this instance. Used to find the instance with it's methods.</param>
				/// <param name="playerIdentifier">The internal player identifier for this stat.</param>
				/// <param name="value">The value.</param>
				/// <param name="incrementOnly">If set to <c>true</c> the stat will only allow it's value to go up.</param>
				public static UserStat CreateInteger(string name,string playerIdentifier, int value, bool incrementOnly)
				{
						var stat=new UserStat(name,playerIdentifier,incrementOnly);
						// The IntegerValue setter does not check isInteger. This flag is the only
						// record of which kind the stat is.
						stat.isInteger=true;
						stat.IntegerValue=value;
						return stat;
				}


				/// <summary>
				/// Create an instance that will hold an integer value.
				/// </summary>
				/// <param name="name">The name of this instance. Used to find the instance with it's methods.</param>
				/// <param name="value">The value.</param>
				/// <param name="incrementOnly">If set to <c>true</c> the stat will only allow it's value to go up.</param>
				public static UserStat CreateInteger(string name, int value, bool incrementOnly)
				{
						// The player identifier is left empty when the stat is not tied to a
						// player.
						var stat=new UserStat(name,string.Empty,incrementOnly);
						stat.isInteger=true;
						stat.IntegerValue=value;
						return stat;
				}

				/// <summary>
				/// Create an instance that will hold a float value.
				/// </summary>
				/// <param name="name">The name of this instance. Used to find the instance with it's methods.</param>
				/// <param name="playerIdentifier">The internal player identifier for this stat.</param>
				/// <param name="value">The value.</param>
				/// <param name="incrementOnly">If set to <c>true</c> the stat will only allow it's value to go up.</param>
				public static UserStat CreateFloat(string name,string playerIdentifier, float value, bool incrementOnly)
				{
						var stat=new UserStat(name,playerIdentifier,incrementOnly);
						stat.isInteger=false;
						stat.FloatValue=value;
						return stat;
				}

				/// <summary>
				/// Create an instance that will hold a float value.
				/// </summary>
				/// <param name="name">The name of this instance. Used to find the instance with it's methods.</param>
				/// <param name="value">The value.</param>
				/// <param name="incrementOnly">If set to <c>true</c> the stat will only allow it's value to go up.</param>
				public static UserStat CreateFloat(string name, float value, bool incrementOnly)
				{
						var stat=new UserStat(name,string.Empty,incrementOnly);
						stat.isInteger=false;
						stat.FloatValue=value;
						return stat;
				}

				/// <summary>
				/// Gets or sets the integer value of this stat.
				/// </summary>
				/// <value>The int value.</value>
				public int IntegerValue {
						get {
								int result=0;
								// Empty or unparsable text yields 0. Text written by FloatValue
								// such as "2.5" also reads as 0 here.
								int.TryParse(value,out result);
				return result;
				}
						set {
				// ToString and TryParse both use the current culture, so the text reads back as
				// written only under the same culture settings.
				this.value=value.ToString();
						}
				}

				/// <summary>
				/// Gets or sets the float value of this stat.
				/// </summary>
				/// <value>The float value.</value>
				public float FloatValue {
						get {
								float result=0f
										;
								// Failed parsing leaves 0, e.g. for an empty value.
								float.TryParse(value,out result);
				return result;
						}
						set {
				this.value=value.ToString();
						}
				}
		}
}
