/*
 * Implements the script function diraccesstime, which reads or sets the last access time of a
 * directory ref. With one argument it returns the current access time as a tick count. With a
 * second argument, that value is read as an unsigned 64-bit tick count and turned into a
 * timestamp. The timestamp is passed to LastAccessTime, and whatever that call returns becomes the
 * result.
 */
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LExtensions;
using Sputnik.LDateTime;
using Sputnik.LEnums;
using Sputnik.LFileSystem;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LDirectory;

public class USpkFuncDirAccessTime : IUFunction
{
    public USpkFuncDirAccessTime ()
    {

    }

    public string FunctionName { get => "diraccesstime"; }
    public bool IsFunction { get => true; }
    /// <summary>
    /// Each read of FunctionArgs builds a new, empty argument list.
    /// </summary>
    public USpkFunctionArgs FunctionArgs { get => new(); }
    public UFunctionFlags FunctionFlags { get => UFunctionFlags.None; }
    public bool IsFunctionDisposed { get; set; }
    /// <summary>
    /// Disposal only flips the flag, so a second call sees it set and returns at once.
    /// </summary>
    public void FunctionDispose() { if (IsFunctionDisposed) return; IsFunctionDisposed = true; }
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) { return new USv(); }

    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {
        if (args.Count != 1 && args.Count != 2)
        { stack.Handler.ThrowException(UError.FunctionWrongParamCount,
            "%s() requires 1 or 2 params", FunctionName); stack.ResetRetVar(); return; }

        UFileRef dirFile = args[0].GetSv(paramStack).GetFile();
        // Any live file ref passes this check, whether or not it is a folder; a null or disposed
        // ref raises ObjectNull and clears the return value.
        if (dirFile == null || dirFile.IsDisposed)
            { stack.Handler.ThrowException(UError.ObjectNull,
            "%s() expects a directory ref", FunctionName); stack.ResetRetVar(); return; }

        if (args.Count >= 2)
        {
            ulong ticks = args[1].GetSv(paramStack).ToUInt64();
            UDateTimeStamp timestamp = UDateTimeStamp.FromTicks(ticks);

            stack.SetRetVar(dirFile.LastAccessTime(timestamp));
        }
        else stack.SetRetVar(dirFile.LastAccessTime().ToTicks());
    }
}
