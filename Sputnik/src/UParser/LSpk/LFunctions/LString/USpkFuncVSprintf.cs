/*
 * Formats each array argument after the first with the format string taken from the first
 * argument, and joins the pieces into one string. Arguments that are not arrays add nothing, so a
 * call with no array arguments returns an empty string.
 */
using System;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LString;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
	public class USpkFuncVSprintf : IUFunction
	{
		#region properties ----------------------------------------------------- properties

		public string FunctionName { get => "vsprintf"; }

		public bool IsFunction { get => true; }

		public USpkFunctionArgs FunctionArgs { get => new USpkFunctionArgs(); }

		public UFunctionFlags FunctionFlags { get => UFunctionFlags.None; }

		public bool IsFunctionDisposed { get; set; }

		#endregion properties -------------------------------------------------- properties

		#region public ------------------------------------------------------------ public

		public void FunctionDispose()
		{
			if (IsFunctionDisposed)
			{
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			// The format plus at least one more argument is needed, and every extra argument is
			// processed.
			if (args.Count < 2)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires at least 2 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			using (UStringBuilder result = new UStringBuilder())
			{
				string format = args[0].GetSv( paramStack ).ToString();
				int idx = 0;

				//iterate each param
				foreach (USpkComputable comp in args.Computables)
				{
					//skip first parameter
					if (idx == 0)
					{
						// idx only guards the first pass, which is the format argument already
						// read above; it is not incremented again.
						idx++;
						continue;
					}

					//get variable from current parameter
					USv param = comp.GetSv( paramStack );

					//check if variable is array
					if (param.Type == USvType.Array)
					{
						USv[] arr = param.GetArray().Values;

						//get string formated string
						string content = UStringUtils.Sprintf( format, arr );
						// Each array is formatted on its own with the whole format, so vsprintf(f,
						// a, b) appends Sprintf(f, a) and then Sprintf(f, b).
						result.Append( content );
					}

					//other types are ignored
				}

				// The string is taken before the using block disposes the builder.
				stack.SetRetVar( result.ToString(), true );
			}
		}

		#endregion public --------------------------------------------------------- public

		#region constructor / destructor -------------------------- constructor / destructor

		/// <summary>
		/// A default constructor
		/// </summary>
		public USpkFuncVSprintf()
		{
			//skip
		}

		#endregion constructor / destructor -------------- constructor / destructor
	}
}
