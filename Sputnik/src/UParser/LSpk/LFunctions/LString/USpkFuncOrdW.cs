/*
 * Returns the 16-bit code of the char that ToChar yields for the single argument, as a ushort,
 * without the byte truncation that ord applies. A wrong argument count reports an error and resets
 * the return value.
 */
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LString;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
	public class USpkFuncOrdW : IUFunction
	{
		#region properties ----------------------------------------------------- properties

		public string FunctionName { get => "ordw"; }

		public bool IsFunction { get => true; }

		public USpkFunctionArgs FunctionArgs { get => new USpkFunctionArgs(); }

		public UFunctionFlags FunctionFlags { get => UFunctionFlags.None; }

		public bool IsFunctionDisposed { get; set; }

		#endregion properties -------------------------------------------------- properties

		#region public ------------------------------------------------------------ public

		/// <summary>
		/// Only sets IsFunctionDisposed; because of the early return, repeated calls do nothing.
		/// </summary>
		public void FunctionDispose()
		{
			if (IsFunctionDisposed)
			{
				return;
			}

			IsFunctionDisposed = true;
		}

		/// <summary>
		/// Ignores index and both stacks and always returns a new empty USv.
		/// </summary>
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

			// The char converts implicitly to ushort, so '€' gives 8364 where ord would give 172.
			ushort value = args[0].GetSv( paramStack ).ToChar();
			stack.SetRetVar( value );
		}

		#endregion public --------------------------------------------------------- public

		#region constructor / destructor -------------------------- constructor / destructor

		/// <summary>
		/// A default constructor
		/// </summary>
		public USpkFuncOrdW()
		{
			//skip
		}

		#endregion constructor / destructor -------------- constructor / destructor
	}
}
