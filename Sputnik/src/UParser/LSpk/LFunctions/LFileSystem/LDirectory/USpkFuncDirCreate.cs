/*
 * Implements dircreate, which resolves its one argument to a file ref, creates that directory and
 * any missing parents through MkDirs(true), and returns the ref.
 */
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LExtensions;
using Sputnik.LEnums;
using Sputnik.LFileSystem;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LDirectory;

public class USpkFuncDirCreate : IUFunction
{
    public USpkFuncDirCreate ()
    {

    }

    public string FunctionName { get => "dircreate"; }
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

        USv refSv = args[0].GetSv(paramStack);
        UFileRef file = refSv.GetFile();
        // A value that is not a live ref is treated as a path, so dircreate("logs/app") builds a
        // fresh ref from that string; a live ref is cloned, so the caller's own ref object is not
        // the one returned.
        if (file == null || file.IsDisposed) file = new(refSv.ToString());
        else file = file.Clone();

        // The MkDirs result is not kept; the ref is returned whatever that call reports.
        file.MkDirs(true);
        stack.SetRetVar(file, true);
    }
}
