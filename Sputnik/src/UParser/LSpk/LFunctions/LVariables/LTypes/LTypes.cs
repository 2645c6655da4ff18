/*
 * Built-ins that report a value's type, converting between USvType, its byte code and its name
 * through USv.SvTypeToString and USv.StringToSvType. getvartypename returns the name for the
 * argument's type. getvartype returns the byte code, or, when a second truthy argument is given,
 * parses the first argument as a type name and returns that name's code.
 */
using System;
using Sputnik;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LTypes
{
	public class USpkFuncGetVarTypeName : IUFunction
	{
		public USpkFuncGetVarTypeName()
		{
		}

		public string FunctionName { get { return "getvartypename"; } }
		public bool IsFunction { get { return true; } }

		public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
		public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }

		public bool IsFunctionDisposed { get; set; }
		public void FunctionDispose()
		{
			if (IsFunctionDisposed) { return; }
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
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
				stack.ResetRetVar();
				return;
			}

			USvType type = args[0].GetSv(paramStack).Type;

			// The enum is cast to byte, the form SvTypeToString takes.
			string ret = USv.SvTypeToString((byte)type);
			stack.SetRetVar(ret);
		}
	}

	public class USpkFuncGetVarType : IUFunction
	{
		public USpkFuncGetVarType()
		{
		}

		public string FunctionName { get { return "getvartype"; } }
		public bool IsFunction { get { return true; } }

		public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
		public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }

		public bool IsFunctionDisposed { get; set; }
		public void FunctionDispose()
		{
			if (IsFunctionDisposed) { return; }
			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			if (args.Count != 1 && args.Count != 2)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			USv param1 = args[0].GetSv(paramStack);

			// The second argument is only read when present. If it is missing or false, the first
			// argument's own type is returned, so getvartype("array") gives the code of a string
			// value, not of the array type.
			if (args.Count >= 2 && args[1].GetSv(paramStack).ToBool())
			{
				// if we're supposed to convert the string back to a type...
				string value = param1.ToString();

				// The first argument is converted to a string before parsing, whatever its actual
				// type.
				USvType type = USv.StringToSvType(value);
				stack.SetRetVar((byte)type);
				return;
			}

			// otherwise, this just returns the type of a variable
			stack.SetRetVar((byte)param1.Type);
		}
	}
}
