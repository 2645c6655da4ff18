/*
 * Implements dirfilecount, which counts files under a directory through FileCount and returns the
 * count as an unsigned 64-bit number. An optional second argument gives a pattern and an optional
 * third gives a recursion flag.
 */
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LExtensions;
using Sputnik.LEnums;
using Sputnik.LFileSystem;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LDirectory;

public class USpkFuncDirFileCount : IUFunction
{
    public USpkFuncDirFileCount ()
    {

    }

    public string FunctionName { get => "dirfilecount"; }
    public bool IsFunction { get => true; }
    public USpkFunctionArgs FunctionArgs { get => new(); }
    public UFunctionFlags FunctionFlags { get => UFunctionFlags.None; }
    public bool IsFunctionDisposed { get; set; }
    public void FunctionDispose() { if (IsFunctionDisposed) return; IsFunctionDisposed = true; }
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) { return new USv(); }

    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {
        if (args.Count != 1 && args.Count != 2 && args.Count != 3)
        { stack.Handler.ThrowException(UError.FunctionWrongParamCount,
            "%s() requires 1, 2 or 3 params", FunctionName); stack.ResetRetVar(); return; }

        UFileRef dirFile = args[0].GetSv(paramStack).GetFile();
        // Besides null and disposed refs, a ref that IsFolder rejects also raises ObjectNull, so
        // counting is only attempted on folders.
        if (dirFile == null || dirFile.IsDisposed || !dirFile.IsFolder())
            { stack.Handler.ThrowException(UError.ObjectNull,
            "%s() expects a directory ref", FunctionName); stack.ResetRetVar(); return; }

        // Missing arguments fall back to an empty pattern and no recursion, so dirfilecount(d)
        // equals dirfilecount(d, "", false), and dirfilecount(d, "*.txt") keeps recursion off.
        string pattern = args.Count >=  2 ? args[1].GetSv(paramStack).ToString() : "";
        bool recursive = args.Count >=  3 ? args[2].GetSv(paramStack).ToBool() : false;

        ulong result = dirFile.FileCount(pattern, recursive);
        stack.SetRetVar(result);
    }
}
