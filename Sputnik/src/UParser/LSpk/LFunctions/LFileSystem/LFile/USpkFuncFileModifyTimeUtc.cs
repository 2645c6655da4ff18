/*
 * Script function filemodifytimeutc: with one file ref it returns the ref's UTC last modified time
 * as ticks. Given a second tick value, it wraps that in a stamp, passes it to the one-argument
 * LastModifiedTimeUtc and returns that call's result. The argument count is checked before the
 * ref, and a failure reports through the stack's handler, resets the return value and returns.
 */
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LEngine;
using Sputnik.LDateTime;
using Sputnik.LInterfaces;
using Sputnik.LExtensions;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile
{
    public class USpkFuncFileModifyTimeUtc : IUFunction
    {
        public string FunctionName => "filemodifytimeutc";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
                return;
            IsFunctionDisposed = true;
        }

        /// <summary>
        /// Any index yields a fresh empty value.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Zero arguments, or three or more, are rejected.
            if (args.Count is not 1 and not 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            UFileRef argFile = args[0].GetSv(paramStack).GetFile();
            // Null, disposed and non-file refs are refused before any time is read.
            if (argFile == null || argFile.IsDisposed || !argFile.IsFile())
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a file ref", FunctionName);
                stack.ResetRetVar();
                return;
            }

            if (args.Count >= 2)
            {
                ulong ticks = args[1].GetSv(paramStack).ToUInt64();
                UDateTimeStamp dt = UDateTimeStamp.FromTicks(ticks);
                stack.SetRetVar(argFile.LastModifiedTimeUtc(dt));
                return;
            }
            else
            {
                // ToTicks turns the stamp into the tick count the script receives.
                stack.SetRetVar(argFile.LastModifiedTimeUtc().ToTicks());
            }
        }
    }
}
