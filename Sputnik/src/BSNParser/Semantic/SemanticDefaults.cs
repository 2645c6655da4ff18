using System;
using System.Reflection;

namespace Sputnik.BSNParser.Semantic {
	/// <summary>
	/// Values for constructor parameters that the rule or terminal does not supply.
	/// </summary>
	internal static class SemanticDefaults {
		public static Object ValueFor(ParameterInfo parameter) {
			if (parameter.HasDefaultValue && parameter.DefaultValue != DBNull.Value) {
				return parameter.DefaultValue;
			}
			Type type = parameter.ParameterType;
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		}
	}
}
