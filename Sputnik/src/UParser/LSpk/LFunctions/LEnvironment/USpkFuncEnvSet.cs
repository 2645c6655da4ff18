/*
 * Implements the script function envset(name, value), which converts both arguments to strings and
 * returns the result of UEnvironmentUtils.EnvSet. Any other argument count raises
 * FunctionWrongParamCount and resets the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LEnvironment
{
	public class USpkFuncEnvSet : IUFunction
	{
		public USpkFuncEnvSet()
		{
		}

		public string FunctionName => "envset";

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
			if (args.Count != 2)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount,
					"%s() requires 2 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			string key = args[0].GetSv(paramStack).ToString();
			// Both arguments are converted with ToString, so a non-string value is stored in its
			// string form.
			string value = args[1].GetSv(paramStack).ToString();
			stack.SetRetVar(UEnvironmentUtils.EnvSet(key, value));
		}
	}
}
