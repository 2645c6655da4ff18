/*
 * Implements the script function envkeys(), which takes no arguments and returns whatever
 * UEnvironmentUtils.EnvKeys produces. Passing any argument raises FunctionWrongParamCount and
 * resets the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LEnvironment
{
	public class USpkFuncEnvKeys : IUFunction
	{
		public USpkFuncEnvKeys()
		{
		}

		public string FunctionName => "envkeys";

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
			if (args.Count != 0)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount,
					"%s() requires 0 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			stack.SetRetVar(UEnvironmentUtils.EnvKeys());
		}
	}
}
