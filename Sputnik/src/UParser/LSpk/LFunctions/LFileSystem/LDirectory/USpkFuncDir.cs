/*
 * Implements the script function dir(path), which returns a UFileRef for its one argument. If the
 * argument already holds a live file ref, the function returns a clone of it. Otherwise it builds
 * a new ref from the argument's string form. A wrong argument count raises
 * FunctionWrongParamCount.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LDirectory
{
	public class USpkFuncDir : IUFunction
	{
		public USpkFuncDir()
		{
		}

		public string FunctionName => "dir";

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

			var path = args[0].GetSv(paramStack);
			var dir = path.GetFile();
			// A null or disposed ref falls back to the string form of the same value, so a plain
			// path string also works.
			if (dir == null || dir.IsDisposed)
			{
				dir = new UFileRef(path.ToString());
			}
			else
			{
				// The clone gives the script its own ref object rather than the one held by the
				// argument.
				dir = dir.Clone();
			}

			stack.SetRetVar(dir, true);
		}
	}
}
