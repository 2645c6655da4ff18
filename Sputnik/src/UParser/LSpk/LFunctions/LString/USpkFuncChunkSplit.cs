/*
 * Exposes the script function chunksplit, which converts its first argument to a string, passes it
 * through the ChunkSplit string extension with a delimiter and chunk length, and stores the
 * resulting string as the return value on the stack.
 */
using System;

using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {
	public class USpkFuncChunkSplit : IUFunction {
		public string FunctionName { get { return "chunksplit"; } }
		public bool IsFunction { get { return true; } }
		public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
		public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }

		#region IDisposable
		public bool IsFunctionDisposed { get; set; }
		public void FunctionDispose() {
			if (IsFunctionDisposed) return;

			IsFunctionDisposed = true;
		}
		#endregion
		#region IUFunction
		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
			// Only one, two or three arguments are accepted; any other count raises
			// FunctionWrongParamCount and clears the return value before returning.
			if (args.Count != 1 && args.Count != 2 && args.Count != 3) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1, 2 or 3 params", this.FunctionName);
				stack.ResetRetVar();
				return;
			}
			string str = args[0].GetSv(paramStack).ToString();
			// The argument order is string, chunk length, delimiter, so the delimiter is the third
			// argument and defaults to "\r\n", while the length defaults to 76.
			string delim = args.Count >= 3 ? args[2].GetSv(paramStack).ToString() : "\r\n";
			int chunkLen = args.Count >= 2 ? args[1].GetSv(paramStack).ToInt32() : 76;
			string res = str.ChunkSplit(delim, chunkLen);
			stack.SetRetVar(res, true);
		}
		#endregion
	}
}
