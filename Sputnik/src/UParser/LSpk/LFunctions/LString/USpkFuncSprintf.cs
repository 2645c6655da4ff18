/*
 * Implements sprintf, which formats text with UStringUtils.Sprintf. When the first argument is a
 * script array, that array is the format value, and the remaining arguments are either passed
 * through as an array second argument or gathered into a temporary UAv; otherwise the first
 * argument is used as a format string and the rest are copied into a USv array.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
	public class USpkFuncSprintf : IUFunction
	{
		public string FunctionName => "sprintf";
		public bool IsFunction => true;
		public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
		public UFunctionFlags FunctionFlags => UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose()
        {
            if(IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			if (args.Count < 1)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount,
												"%s() requires at lest 1 param", FunctionName);
				stack.ResetRetVar();
				return;
			}


			var val0 = args[0].GetSv(paramStack);
			if (val0.Type == USvType.Array)
			{
				int count = args.Count;
				switch (count)
				{
					case 1:
						{
							var str = UStringUtils.Sprintf(val0);
							stack.SetRetVar(str, true);
						}
						return;
					case 2:
						{
							var val1 = args[1].GetSv(paramStack);
							if (val1.Type == USvType.Array)
							{
								var str = UStringUtils.Sprintf(val0, val1.GetArray());
								stack.SetRetVar(str, true);
							}
							else
							{
								// With exactly two arguments this loop runs once, wrapping the
								// single non-array value so that the Sprintf overload taking a UAv
								// can receive it.
								var array = new UAv();
								int argsCount = 0;
								for (int i = 1; i < args.Count; i++)
								{
									array.Push(val1);
									argsCount++;
								}
								var str = UStringUtils.Sprintf(val0, array);
								// The temporary array is emptied with ClearNoDispose before its
								// own Dispose; the values in it came from the call's arguments and
								// are not created here.
								array.ClearNoDispose();
								array.Dispose();
								stack.SetRetVar(str, true);
							}
						}
						return;
					default:
						{
							var array = new UAv();
							int argsCount = 0;
							for (int i = 1; i < args.Count; i++)
							{
								array.Push(args[i].GetSv(paramStack));
								argsCount++;
							}
							var str = UStringUtils.Sprintf(val0, array);
							array.ClearNoDispose();
							array.Dispose();
							stack.SetRetVar(str, true);
						}
						return;
				}
				
			}
			else
			{
				// With a single argument this array has length zero, so sprintf("x") formats with
				// no values.
				var svArray = new USv[args.Count - 1];
				int svIndex = 0;
				for (int i = 1; i < args.Count; i++)
				{
					svArray[svIndex] = args[i].GetSv(paramStack);
					svIndex++;
				}
				var str = UStringUtils.Sprintf(val0.ToString(), svArray);
				stack.SetRetVar(str, true);
			}
			
		}
	}
}
