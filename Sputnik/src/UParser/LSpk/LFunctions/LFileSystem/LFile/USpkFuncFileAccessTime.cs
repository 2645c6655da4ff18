/*
 * Script function fileaccesstime that reads or sets a file's last-access time, exchanged with
 * scripts as a tick count. With one argument it returns the current access time converted to
 * ticks. With a second argument it converts that tick count to a timestamp, passes it to the file
 * ref's setter and returns whatever that call gives back. The first argument must resolve to an
 * undisposed file ref for which IsFile() holds.
 */
using Sputnik.LDateTime;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;


namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile;

public class USpkFuncFileAccessTime : IUFunction
{
    public string FunctionName => "fileaccesstime";
    public bool IsFunction => true;

    public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

    public UFunctionFlags FunctionFlags => UFunctionFlags.None;
    public bool IsFunctionDisposed { get; set; }

    public void FunctionDispose()
    {
        if (IsFunctionDisposed) return;

        IsFunctionDisposed = true;
    }

    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) => new USv();

    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {
        if (args.Count != 1 && args.Count != 2)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, $"{FunctionName}() requires 1 or 2 params");
            stack.ResetRetVar();
            return;
        }

        var fileRef = args[0].GetSv(paramStack).GetFile();

        // A null, disposed or non-file ref is reported as ObjectNull; the return value is reset
        // and execution leaves before any time is touched.
        if (fileRef == null || fileRef.IsDisposed || !fileRef.IsFile())
        {
            stack.Handler.ThrowException(UError.ObjectNull, $"{FunctionName}() expects a file ref");
            stack.ResetRetVar();
            return;
        }

        // The second argument is read as unsigned 64-bit ticks, the same unit the getter branch
        // returns, so a value read earlier can be passed back unchanged.
        if (args.Count >= 2)
        {
            var time = args[1].GetSv(paramStack).ToUInt64();
            var dt = UDateTimeStamp.FromTicks(time);
            stack.SetRetVar(fileRef.LastAccessTime(dt));
        }
        else
        {
            stack.SetRetVar(fileRef.LastAccessTime().ToTicks());
        }
    }
}
