/*
 * Implements sprintr, which returns a text dump of one value produced by VarDump, with an optional
 * second argument for quotedStrings, using the engine's configured newline and dropping trailing
 * line breaks.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    public class USpkFuncSprintr : IUFunction
	{
		
		public string FunctionName => "sprintr";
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
			if (args.Count is not (1 or 2))
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount,
												"%s() requires 1 or 2 params", FunctionName);
				stack.ResetRetVar();
				return;
			}
			var valA = args.Computables[0].GetSv(paramStack);
			// The second argument is read with an explicit bool conversion and defaults to false
			// when absent.
			bool quotedStrings = (args.Count >= 2) ? (bool)args.Computables[1].GetSv(paramStack) : false;
			var str = valA.VarDump(quotedStrings, stack.Spk.NewLine);
			// TrimEnd strips every trailing \n and \r, so a dump ending in "\r\n\r\n" loses all of
			// them, not just the last pair.
			str = str.TrimEnd('\n', '\r');

			stack.SetRetVar(str, true);
		}
	}
}
