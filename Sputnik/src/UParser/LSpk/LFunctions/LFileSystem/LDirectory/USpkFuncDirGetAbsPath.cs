/*
 * Implements dirgetabspath, which takes one file ref, asks it for GetRealPath, and returns a new
 * UFileRef built from that path rather than the path itself.
 */
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LExtensions;
using Sputnik.LEnums;
using Sputnik.LFileSystem;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LDirectory;

public class USpkFuncDirGetAbsPath : IUFunction
{
    public USpkFuncDirGetAbsPath ()
    {

    }

    public string FunctionName { get => "dirgetabspath"; }
    public bool IsFunction { get => true; }
    public USpkFunctionArgs FunctionArgs { get => new(); }
    public UFunctionFlags FunctionFlags { get => UFunctionFlags.None; }
    public bool IsFunctionDisposed { get; set; }
    public void FunctionDispose() { if (IsFunctionDisposed) return; IsFunctionDisposed = true; }
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) { return new USv(); }

    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {
        if (args.Count != 1) { stack.Handler.ThrowException(UError.FunctionWrongParamCount,
            "%s() requires 1 param", FunctionName); stack.ResetRetVar(); return; }

        UFileRef dirFile = args[0].GetSv(paramStack).GetFile();
        // Only null and disposed refs are refused here; the ref is not tested with IsFolder before
        // GetRealPath is called.
        if (dirFile == null || dirFile.IsDisposed)
            { stack.Handler.ThrowException(UError.ObjectNull,
            "%s() expects a directory ref", FunctionName); stack.ResetRetVar(); return; }

        // The result is a separate ref from the argument; dirgetpath, by contrast, returns
        // GetAbsolutePath directly without wrapping it in a ref.
        stack.SetRetVar(new UFileRef(dirFile.GetRealPath()), true);
    }
}
