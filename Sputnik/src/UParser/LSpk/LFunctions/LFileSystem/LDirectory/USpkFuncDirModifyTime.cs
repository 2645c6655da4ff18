/*
 * Implements the script function dirmodifytime(dir[, ticks]), which reads or sets a directory's
 * last modified time through a live UFileRef. With one argument it returns the time as ticks. With
 * two, it converts the ticks to a UDateTimeStamp, passes them to LastModifiedTime and returns that
 * result. A wrong count, or a null or disposed ref, raises an error and resets the return value.
 */
using Sputnik.LDateTime;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LDirectory
{
	public class USpkFuncDirModifyTime : IUFunction
	{
		public USpkFuncDirModifyTime()
		{
		}

		public string FunctionName => "dirmodifytime";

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

			// A second argument makes this a set. The tick count is read with ToUInt64 and
			// converted by UDateTimeStamp.FromTicks.
			if (args.Count >= 2)
			{
				ulong ticks = args[1].GetSv(paramStack).ToUInt64();
				var ts = UDateTimeStamp.FromTicks(ticks);
				stack.SetRetVar(dir.LastModifiedTime(ts));
				return;
			}

			// Reading returns ticks, the same unit a set call accepts.
			stack.SetRetVar(dir.LastModifiedTime().ToTicks());
		}
	}
}
