// Stand-in for Opencoding.CommandHandlerSystem.CommandHandlers: a registry of [CommandHandler] methods by Name, and Execute for a typed line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Opencoding.CommandHandlerSystem
{
	public static class CommandHandlers
	{
		private class Handler
		{
			public MethodInfo Method;
			public object Target;
			public Type Owner;
		}

		private const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
		private static readonly Dictionary<string, Handler> handlers = new Dictionary<string, Handler>(StringComparer.OrdinalIgnoreCase);

		public static void RegisterCommandHandlers(Type type)
		{
			Register(type, null);
		}

		public static void RegisterCommandHandlers(object instance)
		{
			Register(instance.GetType(), instance);
		}

		public static void UnregisterCommandHandlers(Type type)
		{
			Remove(h => h.Owner == type && h.Target == null);
		}

		public static void UnregisterCommandHandlers(object instance)
		{
			Remove(h => h.Target == instance);
		}

		private static void Register(Type type, object target)
		{
			foreach (MethodInfo m in type.GetMethods(All))
			{
				CommandHandlerAttribute a = m.GetCustomAttribute<CommandHandlerAttribute>();
				if (a != null && (target != null || m.IsStatic))
					handlers[a.Name] = new Handler { Method = m, Target = m.IsStatic ? null : target, Owner = type };
			}
		}

		private static void Remove(Func<Handler, bool> match)
		{
			foreach (string name in handlers.Where(p => match(p.Value)).Select(p => p.Key).ToList())
				handlers.Remove(name);
		}

		/// <summary>Runs a typed line such as `AddMoney 500` or `Say "two words"`; false when it could not run.</summary>
		public static bool Execute(string line)
		{
			List<string> tokens = Tokenize(line);
			if (tokens.Count == 0)
				return false;
			Handler h;
			if (!handlers.TryGetValue(tokens[0], out h))
			{
				Debug.LogError("Unknown command: " + tokens[0]);
				return false;
			}
			ParameterInfo[] ps = h.Method.GetParameters();
			int given = tokens.Count - 1;
			if (given > ps.Length || ps.Skip(given).Any(p => !p.HasDefaultValue))
			{
				Debug.LogError(Usage(tokens[0], ps));
				return false;
			}
			object[] args = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				if (i >= given)
				{
					args[i] = ps[i].DefaultValue;
				}
				else if (!TryConvert(tokens[i + 1], ps[i].ParameterType, out args[i]))
				{
					Debug.LogError("Cannot read '" + tokens[i + 1] + "' as " + ps[i].ParameterType.Name + ". " + Usage(tokens[0], ps));
					return false;
				}
			}
			try
			{
				h.Method.Invoke(h.Target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return false;
			}
			return true;
		}

		private static string Usage(string name, ParameterInfo[] ps)
		{
			return "Usage: " + name + string.Concat(ps.Select(p => p.HasDefaultValue
				? " [" + p.ParameterType.Name + " " + p.Name + "=" + p.DefaultValue + "]"
				: " <" + p.ParameterType.Name + " " + p.Name + ">"));
		}

		private static bool TryConvert(string s, Type type, out object value)
		{
			CultureInfo inv = CultureInfo.InvariantCulture;
			value = null;
			if (type == typeof(string))
			{
				value = s;
			}
			else if (type == typeof(bool))
			{
				if (s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase)) value = true;
				else if (s == "0" || s.Equals("false", StringComparison.OrdinalIgnoreCase)) value = false;
			}
			else if (type == typeof(int))
			{
				int i;
				if (int.TryParse(s, NumberStyles.Integer, inv, out i)) value = i;
			}
			else if (type == typeof(float))
			{
				float f;
				if (float.TryParse(s, NumberStyles.Float, inv, out f)) value = f;
			}
			else if (type.IsEnum)
			{
				object e;
				if (Enum.TryParse(type, s, true, out e)) value = e;
			}
			return value != null;
		}

		private static List<string> Tokenize(string line)
		{
			List<string> tokens = new List<string>();
			StringBuilder sb = new StringBuilder();
			bool quoted = false, any = false;
			foreach (char c in line)
			{
				if (c == '"')
				{
					quoted = !quoted;
					any = true;
				}
				else if (char.IsWhiteSpace(c) && !quoted)
				{
					if (any) tokens.Add(sb.ToString());
					sb.Clear();
					any = false;
				}
				else
				{
					sb.Append(c);
					any = true;
				}
			}
			if (any) tokens.Add(sb.ToString());
			return tokens;
		}
	}
}
