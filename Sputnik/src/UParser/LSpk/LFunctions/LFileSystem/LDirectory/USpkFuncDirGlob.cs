/*
 * Implements dirglob, which matches a pattern under a folder through Glob and returns the matched
 * refs as a script array. The folder and pattern are required; a recursion flag and a numeric
 * options value are optional.
 */
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LExtensions;
using Sputnik.LEnums;
using Sputnik.LFileSystem;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LDirectory;

public class USpkFuncDirGlob : IUFunction
{
    public USpkFuncDirGlob ()
    {

    }

    public string FunctionName { get => "dirglob"; }
    public bool IsFunction { get => true; }
    public USpkFunctionArgs FunctionArgs { get => new(); }
    public UFunctionFlags FunctionFlags { get => UFunctionFlags.None; }
    public bool IsFunctionDisposed { get; set; }
    public void FunctionDispose() { if (IsFunctionDisposed) return; IsFunctionDisposed = true; }
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) { return new USv(); }

    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {
        if (args.Count != 2 && args.Count != 3 && args.Count != 4)
        { stack.Handler.ThrowException(UError.FunctionWrongParamCount,
            "%s() requires 2, 3 or 4 params", FunctionName); stack.ResetRetVar(); return; }

        UFileRef dirFile = args[0].GetSv(paramStack).GetFile();
        if (dirFile == null || dirFile.IsDisposed || !dirFile.IsFolder())
            { stack.Handler.ThrowException(UError.ObjectNull,
            "%s() expects a directory ref", FunctionName); stack.ResetRetVar(); return; }

        // Unlike dirgetfiles, the pattern has no default, so a call with only a folder fails the
        // count check above.
        string pattern = args[1].GetSv(paramStack).ToString();
        bool recursive = args.Count >= 3 ? args[2].GetSv(paramStack).ToBool() : false;
        // The fourth argument is read as a signed 64-bit integer and cast straight to
        // UGlobOptions. Leaving it out gives the enum's zero value, so dirglob(d, "*.log", true)
        // runs recursively with options 0.
        UGlobOptions options = args.Count >= 4 ? (UGlobOptions)args[3].GetSv(paramStack).ToInt64() : 0;

        UFileRef[] files = dirFile.Glob(pattern, recursive, options);

        UAv global = new();
        foreach (UFileRef file in files) global.Push(new USv(new UOv(file)));

        stack.SetRetVar(global);
    }
}
