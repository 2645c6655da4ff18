/*
 * Implements the script function envget(name), which looks up one environment variable through
 * UEnvironmentUtils.EnvGet and returns its value as a string. Any argument count other than one
 * raises FunctionWrongParamCount.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LEnvironment
{
	public class USpkFuncEnvGet : IUFunction
	{
		public USpkFuncEnvGet()
		{
		}

		public string FunctionName => "envget";

		public bool IsFunction => true;

		public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

		public UFunctionFlags FunctionFlags => UFunctionFlags.None;

		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose()
		{
			if (IsFunctionDisposed) return;
			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			if (args.Count != 1)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount,
					"%s() requires 1 param", FunctionName);
				stack.ResetRetVar();
				return;
			}

			// The name is taken from the argument's string form. The lookup result decides between
			// a string return and a reset return value.
			string key = args[0].GetSv(paramStack).ToString();
			string value = UEnvironmentUtils.EnvGet(key);
			// An unset variable gives null to the script, so it can be told from an empty one.
			if (value == null)
			{
				stack.ResetRetVar();
				return;
			}
			stack.SetRetVar(value);
		}
	}
}
