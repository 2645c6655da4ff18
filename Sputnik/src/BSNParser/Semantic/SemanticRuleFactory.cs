using Sputnik.BSNParser.Grammar;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Sputnik.BSNParser.Semantic {
	/// <summary>
	/// What a reduction of one rule produces: either a new object from a [Rule] constructor fed
	/// with the tokens at ArgumentPositions, or (when Constructor is null) the child at
	/// TrimPosition passed on unchanged.
	/// </summary>
	internal sealed class SemanticRuleFactory {
		private readonly Rule rule;
		private readonly ConstructorInfo constructor;
		private readonly ParameterInfo[] parameters;
		private readonly Int32[] argumentPositions;
		private readonly Int32 trimPosition;

		private SemanticRuleFactory(Rule rule, ConstructorInfo constructor, Int32[] argumentPositions, Int32 trimPosition) {
			this.rule = rule;
			this.constructor = constructor;
			this.argumentPositions = argumentPositions;
			this.trimPosition = trimPosition;
			parameters = constructor != null ? constructor.GetParameters() : new ParameterInfo[0];
		}

		public static SemanticRuleFactory ForConstructor(Rule rule, ConstructorInfo constructor, Int32[] argumentPositions) {
			return new SemanticRuleFactory(rule, constructor, argumentPositions, -1);
		}

		public static SemanticRuleFactory ForTrim(Rule rule, Int32 trimPosition) {
			return new SemanticRuleFactory(rule, null, new Int32[0], trimPosition);
		}

		public ConstructorInfo Constructor => constructor;

		public Object Create<T>(IList<T> children, out Boolean eliminated) where T : class {
			if (constructor == null) {
				eliminated = true;
				return children[trimPosition];
			}
			eliminated = false;
			Object[] args = new Object[parameters.Length];
			for (Int32 i = 0; i < parameters.Length; i++) {
				if (i < argumentPositions.Length) {
					T child = children[argumentPositions[i]];
					if (child != null && !parameters[i].ParameterType.IsInstanceOfType(child)) {
						throw new InvalidOperationException("Rule '" + rule.Definition + "': parameter '" + parameters[i].Name + "' of " + constructor.DeclaringType.FullName + " takes " + parameters[i].ParameterType.Name + " but symbol " + rule[argumentPositions[i]] + " gave " + child.GetType().Name + ".");
					}
					args[i] = child;
				} else {
					args[i] = SemanticDefaults.ValueFor(parameters[i]);
				}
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
