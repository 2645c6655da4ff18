using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Sputnik.BSNParser.Semantic {
	/// <summary>
	/// Builds the token object of one terminal class: through a constructor taking the token
	/// text first (further parameters get their defaults), else the parameterless one.
	/// </summary>
	internal sealed class SemanticTerminalFactory {
		private readonly ConstructorInfo constructor;
		private readonly Object[] defaults;

		private SemanticTerminalFactory(ConstructorInfo constructor) {
			this.constructor = constructor;
			ParameterInfo[] parameters = constructor.GetParameters();
			defaults = new Object[parameters.Length];
			for (Int32 i = 1; i < parameters.Length; i++) {
				defaults[i] = SemanticDefaults.ValueFor(parameters[i]);
			}
		}

		public Type TokenType => constructor.DeclaringType;

		/// <summary>
		/// Picks the constructor for type, or returns null when it has none that fits.
		/// </summary>
		public static SemanticTerminalFactory Create(Type type) {
			if (type.IsAbstract || type.ContainsGenericParameters) {
				return null;
			}
			ConstructorInfo[] constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			ConstructorInfo best = null;
			Int32 bestScore = 0;
			foreach (ConstructorInfo candidate in constructors) {
				if (candidate.IsPrivate) {
					continue;
				}
				ParameterInfo[] parameters = candidate.GetParameters();
				Int32 score;
				if (parameters.Length == 1 && parameters[0].ParameterType == typeof(String)) {
					score = 3;
				} else if (parameters.Length == 0) {
					score = 2;
				} else if (parameters[0].ParameterType == typeof(String)) {
					score = 1;
				} else {
					continue;
				}
				if (score > bestScore) {
					best = candidate;
					bestScore = score;
				}
			}
			return best != null ? new SemanticTerminalFactory(best) : null;
		}

		public Object Create(String text) {
			Object[] args = (Object[])defaults.Clone();
			if (args.Length > 0) {
				args[0] = text;
			}
			try {
				return constructor.Invoke(args);
			} catch (TargetInvocationException ex) when (ex.InnerException != null) {
				ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
				throw;
			}
		}
	}
}
