/*
 * Implements diraccesstimeutc, the UTC counterpart of diraccesstime. With one argument it returns
 * the UTC last access time as ticks. With two, it turns the second argument's unsigned 64-bit tick
 * count into a timestamp, passes it to LastAccessTimeUtc and returns that call's result.
 */
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LExtensions;
using Sputnik.LDateTime;
using Sputnik.LEnums;
using Sputnik.LFileSystem;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LDirectory;

public class USpkFuncDirAccessTimeUtc : IUFunction
{
    public USpkFuncDirAccessTimeUtc ()
    {

    }

    public string FunctionName { get => "diraccesstimeutc"; }
    public bool IsFunction { get => true; }
    public USpkFunctionArgs FunctionArgs { get => new(); }
    public UFunctionFlags FunctionFlags { get => UFunctionFlags.None; }
    public bool IsFunctionDisposed { get; set; }
    public void FunctionDispose() { if (IsFunctionDisposed) return; IsFunctionDisposed = true; }
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) { return new USv(); }

    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {
        // Any count other than one or two raises FunctionWrongParamCount and resets the return
        // value before returning, so nothing from this call is left as the result.
        if (args.Count != 1 && args.Count != 2)
        { stack.Handler.ThrowException(UError.FunctionWrongParamCount,
            "%s() requires 1 or 2 params", FunctionName); stack.ResetRetVar(); return; }

        UFileRef dirFile = args[0].GetSv(paramStack).GetFile();
        if (dirFile == null || dirFile.IsDisposed)
            { stack.Handler.ThrowException(UError.ObjectNull,
            "%s() expects a directory ref", FunctionName); stack.ResetRetVar(); return; }

        if (args.Count >= 2)
        {
            ulong ticks = args[1].GetSv(paramStack).ToUInt64();
            UDateTimeStamp timestamp = UDateTimeStamp.FromTicks(ticks);
            
            stack.SetRetVar(dirFile.LastAccessTimeUtc(timestamp));
        }
        else stack.SetRetVar(dirFile.LastAccessTimeUtc().ToTicks());
    }
}
