// Stand-in for the Dialogue System's Lua layer (PixelCrushers.DialogueSystem.Lua and DialogueLua), handed on to
// MoonSharp. Dialogue System variables live in the Lua table Variable, keyed by their full names.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using MoonSharp.Interpreter;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
	public static class Lua
	{
		public struct Result
		{
			readonly DynValue value;

			public Result(DynValue value) { this.value = value; }

			bool isNil { get { return value == null || value.IsNil(); } }

			public string AsString
			{
				get
				{
					if (isNil) return "";
					if (value.Type == DataType.Boolean) return value.Boolean ? "true" : "false";
					if (value.Type == DataType.Number) return value.Number.ToString(CultureInfo.InvariantCulture);
					return value.CastToString() ?? "";
				}
			}

			public float AsFloat
			{
				get
				{
					if (isNil) return 0;
					if (value.Type == DataType.Number) return (float)value.Number;
					float f;
					return float.TryParse(AsString, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0;
				}
			}

			public int AsInt { get { return (int)AsFloat; } }

			public bool AsBool
			{
				get
				{
					if (isNil) return false;
					if (value.Type == DataType.Boolean) return value.Boolean;
					return string.Equals(AsString, "true", StringComparison.OrdinalIgnoreCase);
				}
			}
		}

		static Script script;

		internal static Script environment
		{
			get
			{
				if (script == null)
				{
					// MoonSharp takes this for Unity and prints the failure of its Unity script loader (not used here)
					// on standard output, which the start prints to; the message is kept off it.
					var output = Console.Out;
					Console.SetOut(TextWriter.Null);
					try { RuntimeHelpers.RunClassConstructor(typeof(Script).TypeHandle); }
					finally { Console.SetOut(output); }
					script = new Script(CoreModules.Preset_Complete);
					script.Globals["Variable"] = new Table(script);
				}
				return script;
			}
		}

		/// <summary>
		/// The debug argument is never read here; in the library, true makes Run log the Lua code
		/// it runs.
		/// </summary>
		public static Result Run(string luaCode, bool debug = false, bool allowExceptions = false)
		{
			if (string.IsNullOrEmpty(luaCode)) return new Result(DynValue.Nil);
			try
			{
				return new Result(environment.DoString(luaCode));
			}
			catch (Exception e)
			{
				if (allowExceptions) throw;
				Debug.LogError("Dialogue System: Lua code '" + luaCode + "' threw exception '" + e.Message + "'");
				return new Result(DynValue.Nil);
			}
		}

		public static bool IsTrue(string luaCondition, bool debug = false, bool allowExceptions = false)
		{
			if (string.IsNullOrEmpty(luaCondition) || luaCondition.Trim().Length == 0) return true;
			return Run("return " + luaCondition, debug, allowExceptions).AsBool;
		}

		// Registers a C# method under a global Lua name; Lua arguments are converted to the method's parameter types.
		public static void RegisterFunction(string functionName, object target, MethodInfo method)
		{
			var parameters = method.GetParameters();
			environment.Globals[functionName] = DynValue.NewCallback((context, args) =>
			{
				var values = new object[parameters.Length];
				for (int i = 0; i < parameters.Length; i++)
				{
					values[i] = ToClr(i < args.Count ? args[i] : DynValue.Nil, parameters[i].ParameterType);
				}
				return ToLua(method.Invoke(target, values));
			}, functionName);
		}

		public static void UnregisterFunction(string functionName)
		{
			environment.Globals.Remove(functionName);
		}

		internal static object ToClr(DynValue v, Type type)
		{
			if (type == typeof(string)) return v.IsNil() ? null : new Result(v).AsString;
			if (type == typeof(bool)) return new Result(v).AsBool;
			if (type == typeof(int) || type == typeof(float) || type == typeof(double) || type == typeof(long))
			{
				return Convert.ChangeType(v.Type == DataType.Number ? v.Number : new Result(v).AsFloat, type, CultureInfo.InvariantCulture);
			}
			return v.ToObject();
		}

		internal static DynValue ToLua(object value)
		{
			if (value == null) return DynValue.Nil;
			if (value is bool) return DynValue.NewBoolean((bool)value);
			if (value is string) return DynValue.NewString((string)value);
			if (value is int || value is float || value is double || value is long) return DynValue.NewNumber(Convert.ToDouble(value, CultureInfo.InvariantCulture));
			if (value is DynValue) return (DynValue)value;
			return DynValue.NewString(value.ToString());
		}
	}

	public static class DialogueLua
	{
		static Table variableTable
		{
			get { return Lua.environment.Globals.Get("Variable").Table; }
		}

		public static Lua.Result GetVariable(string variable)
		{
			return new Lua.Result(variableTable.Get(variable));
		}

		public static void SetVariable(string variable, object value)
		{
			variableTable.Set(variable, Lua.ToLua(value));
		}

		public static bool DoesVariableExist(string variable)
		{
			return !variableTable.Get(variable).IsNil();
		}

		// Fills the Lua state with the database's variables at their initial values.
		internal static void InitializeFromDatabase(DialogueDatabase database)
		{
			// Only the Variable table is rebuilt; the library's Lua environment also fills Actor,
			// Item, Location and Conversation tables from the database, so Lua code that reads
			// those tables finds nothing in this stub.
			Lua.environment.Globals["Variable"] = new Table(Lua.environment);
			if (database == null) return;
			foreach (var variable in database.variables)
			{
				var initial = variable.fields.Find(f => f.title == "Initial Value");
				// Variable names are used as table keys exactly as written, so a name with spaces
				// or hyphens is stored with them, while the library turns those characters into
				// underscores.
				if (initial == null) SetVariable(variable.Name, "");
				else if (initial.type == FieldType.Boolean) SetVariable(variable.Name, variable.LookupBool("Initial Value"));
				else if (initial.type == FieldType.Number) SetVariable(variable.Name, (double)variable.LookupFloat("Initial Value"));
				else SetVariable(variable.Name, initial.value);
			}
		}
	}
}
