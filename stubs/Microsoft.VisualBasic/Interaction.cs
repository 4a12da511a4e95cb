// Stand-in for the Microsoft.VisualBasic runtime (Debian's Mono lacks it): only what the project calls.
// CallByName here is late binding over .NET objects by reflection, as the project uses it.
using System;
using System.Globalization;
using System.Reflection;

namespace Microsoft.VisualBasic
{
	public enum CallType
	{
		Method = 1,
		Get = 2,
		Let = 4,
		Set = 8
	}

	public sealed class Interaction
	{
		const BindingFlags Public = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;

		/// <summary>
		/// Gets or sets a property, or calls a method, named ProcName (without case) of ObjectRef.
		/// The project hands its arguments as one array followed by null; that form is unpacked.
		/// </summary>
		public static object CallByName(object ObjectRef, string ProcName, CallType UseCallType, params object[] Args)
		{
			if (Args == null)
			{
				Args = new object[0];
			}
			if (Args.Length == 2 && Args[0] is object[] && Args[1] == null)
			{
				Args = (object[])Args[0];
			}
			Type type = ObjectRef.GetType();
			if (UseCallType != CallType.Method)
			{
				PropertyInfo property = type.GetProperty(ProcName, Public);
				if (property != null)
				{
					if (UseCallType == CallType.Get)
					{
						return property.GetValue(ObjectRef, null);
					}
					property.SetValue(ObjectRef, ToType(Args[Args.Length - 1], property.PropertyType), null);
					return null;
				}
			}
			foreach (MethodInfo method in type.GetMethods(Public))
			{
				ParameterInfo[] parameters = method.GetParameters();
				if (string.Equals(method.Name, ProcName, StringComparison.OrdinalIgnoreCase) && parameters.Length == Args.Length)
				{
					object[] values = new object[Args.Length];
					for (int i = 0; i < Args.Length; i++)
					{
						values[i] = ToType(Args[i], parameters[i].ParameterType);
					}
					return method.Invoke(ObjectRef, values);
				}
			}
			throw new MissingMemberException(type.FullName, ProcName);
		}

		/// <summary>VB's conversions: True is -1, enums go by their numbers.</summary>
		static object ToType(object value, Type type)
		{
			if (value == null || type == typeof(object) || type.IsInstanceOfType(value))
			{
				return value;
			}
			if (value is bool && type != typeof(string))
			{
				value = (bool)value ? -1 : 0;
			}
			if (type.IsEnum)
			{
				return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
			}
			if (type == typeof(bool))
			{
				return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
			}
			if (value is Enum)
			{
				value = Convert.ToInt64(value, CultureInfo.InvariantCulture);
			}
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}

	public sealed class Information
	{
		public static int RGB(int Red, int Green, int Blue)
		{
			return Red | (Green << 8) | (Blue << 16);
		}
	}
}
