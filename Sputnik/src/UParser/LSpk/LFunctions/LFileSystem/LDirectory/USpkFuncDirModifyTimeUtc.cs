/*
 * Implements the script function dirmodifytimeutc(dir[, ticks]), the UTC counterpart of
 * dirmodifytime, working on a live UFileRef. With one argument it returns the last modified time
 * as ticks. With two, it sets that time from ticks converted by UDateTimeStamp.FromTicks. A wrong
 * argument count, or a null or disposed ref, raises an error and resets the return value.
 */
using Sputnik.LDateTime;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LDirectory
{
	public class USpkFuncDirModifyTimeUtc : IUFunction
	{
		public USpkFuncDirModifyTimeUtc()
		{
		}

		public string FunctionName => "dirmodifytimeutc";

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
			if (args.Count != 1 && args.Count != 2)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount,
					"%s() requires 1 or 2 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			var dir = args[0].GetSv(paramStack).GetFile();
			if (dir == null || dir.IsDisposed)
			{
				stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a directory ref", FunctionName);
				stack.ResetRetVar();
				return;
			}

			// With a second argument the value is read as an unsigned 64-bit tick count and passed
			// to LastModifiedTimeUtc, and that call's result is returned.
			if (args.Count >= 2)
			{
				ulong ticks = args[1].GetSv(paramStack).ToUInt64();
				var ts = UDateTimeStamp.FromTicks(ticks);
				stack.SetRetVar(dir.LastModifiedTimeUtc(ts));
				return;
			}

			// The read result is converted to ticks so it can be passed straight back as the
			// second argument.
			stack.SetRetVar(dir.LastModifiedTimeUtc().ToTicks());
		}
	}
}
