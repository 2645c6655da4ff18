/*
 * Implements the script function envexpand(text), which hands its single argument, converted to a
 * string, to UEnvironmentUtils.EnvExpand and returns the result. Any other argument count raises
 * FunctionWrongParamCount and resets the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LEnvironment
{
	public class USpkFuncEnvExpand : IUFunction
	{
		public USpkFuncEnvExpand()
		{
		}

		public string FunctionName => "envexpand";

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

			// The argument is converted with ToString whatever its script type, so numbers and
			// other values are expanded as their string form.
			string input = args[0].GetSv(paramStack).ToString();
			stack.SetRetVar(UEnvironmentUtils.EnvExpand(input));
		}
	}
}
