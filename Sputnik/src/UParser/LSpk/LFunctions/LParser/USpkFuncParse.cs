/*
 * Implements parse(parser, text), which runs a parser built by createparser over a string. It
 * returns the class instance carried by the root token of the parse. The first argument must hold
 * a live UParserSpk object. The parse runs inside a try block, so an exception is reported as a
 * script parse error instead of propagating.
 */
using GOLDBuilder.LUtils;
using Sputnik.BSNParser.Semantic;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LInterfaces;
using Sputnik.LString;
using System;

namespace Sputnik.UParser.LSpk.LFunctions.LParser
{
	public class USpkFuncParse : IUFunction
	{
		public USpkFuncParse()
		{
		}

		public string FunctionName { get => "parse"; }
		public bool IsFunction { get => true; }
		public USpkFunctionArgs FunctionArgs
		{
			get
			{
				return new USpkFunctionArgs();
			}
		}

		public UFunctionFlags FunctionFlags
		{
			get
			{
				return UFunctionFlags.None;
			}
		}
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
			// Exactly two arguments are required: the parser value and the text to parse.
			if (args.Count != 2) { stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName); stack.ResetRetVar(); return; }

			UParserSpk parser = args[0].GetSv(paramStack).GetObject<UParserSpk>();
			// Values that hold no parser, and parsers that have been disposed, are refused before
			// MyParser is touched.
			if (parser == null || parser.IsDisposed)
			{
				stack.ResetRetVar();
				stack.Handler.ThrowException(UError.FunctionWrongParamType, FunctionName + "() no parser found on variable");
				return;
			}
			string str = args[1].GetSv(paramStack).ToString();

			try {
				SemanticToken token = parser.MyParser.Execute(str, stack);
				// Only the internal token type carries the result class. A null or other token
				// means no usable root, and the parser's Error text is appended to the message.
				UParserSpk.UParserSpkInternalToken nt = token as UParserSpk.UParserSpkInternalToken;
				if (nt == null)
				{
					stack.ResetRetVar();
					stack.Handler.ThrowException(UError.ParseError, FunctionName + "() failed to return token after parse\n" + parser.MyParser.Error?.ToString());
					return;
				}
				LInterfaces.IUClass uc = nt.InternalClass;
				// The result is returned as an object value, in the same way createparser returns
				// its parser.
				stack.SetRetVar(uc, true);
			} catch (Exception e) {
				// Any exception from Execute becomes a ParseError carrying only the exception
				// message.
				stack.ResetRetVar();
				stack.Handler.ThrowException(UError.ParseError, FunctionName + "() failed to parse\n" + e.Message);
			}
		}
	}
}
