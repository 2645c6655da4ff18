/*
 * Implements dirsize, which returns the size of a folder ref. By default it returns the raw value
 * from GetFolderSize; when the second argument is true it returns the value from
 * GetFolderSizeFormat instead.
 */
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LExtensions;
using Sputnik.LEnums;
using Sputnik.LFileSystem;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LDirectory;

public class USpkFuncDirSize : IUFunction
{
    public USpkFuncDirSize ()
    {

    }

    public string FunctionName { get => "dirsize"; }
    public bool IsFunction { get => true; }
    public USpkFunctionArgs FunctionArgs { get => new(); }
    public UFunctionFlags FunctionFlags { get => UFunctionFlags.None; }
    public bool IsFunctionDisposed { get; set; }
    public void FunctionDispose() { if (IsFunctionDisposed) return; IsFunctionDisposed = true; }
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) { return new USv(); }

    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {
        if (args.Count != 1 && args.Count != 2)
        { stack.Handler.ThrowException(UError.FunctionWrongParamCount,
            "%s() requires 1 or 2 params", FunctionName); stack.ResetRetVar(); return; }

        UFileRef dirFile = args[0].GetSv(paramStack).GetFile();
        // Null, disposed or non-folder refs all raise ObjectNull before any size is computed.
        if (dirFile == null || dirFile.IsDisposed || !dirFile.IsFolder())
            { stack.Handler.ThrowException(UError.ObjectNull,
            "%s() expects a directory ref", FunctionName); stack.ResetRetVar(); return; }

        // Without a second argument no formatting is applied, so dirsize(d) equals dirsize(d,
        // false).
        bool format = args.Count >= 2 ? args[1].GetSv(paramStack).ToBool() : false;

        // The two branches set the return slot differently: the formatted value is passed with the
        // extra true flag, and the raw size without it.
        if (format) stack.SetRetVar(dirFile.GetFolderSizeFormat(), true);
        else stack.SetRetVar(dirFile.GetFolderSize());
    }
}
