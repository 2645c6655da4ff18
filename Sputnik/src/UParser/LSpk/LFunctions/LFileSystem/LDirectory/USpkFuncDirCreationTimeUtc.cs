/*
 * Implements the script function dircreationtimeutc(dir[, ticks]), the UTC counterpart of
 * dircreationtime, working on a live UFileRef. With one argument it returns the creation time as
 * ticks. With two, it sets the time from ticks converted by UDateTimeStamp.FromTicks. A wrong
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
	public class USpkFuncDirCreationTimeUtc : IUFunction
	{
		public USpkFuncDirCreationTimeUtc()
		{
		}

		public string FunctionName => "dircreationtimeutc";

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

			// A second argument turns the call into a set. The value is read as an unsigned 64-bit
			// tick count and passed to CreationTimeUtc, whose result is returned.
			if (args.Count >= 2)
			{
				ulong ticks = args[1].GetSv(paramStack).ToUInt64();
				var ts = UDateTimeStamp.FromTicks(ticks);
				stack.SetRetVar(dir.CreationTimeUtc(ts));
				return;
			}

			// The read result is turned into ticks, matching the unit the set path takes.
			stack.SetRetVar(dir.CreationTimeUtc().ToTicks());
		}
	}
}
