/*
 * Implements dirgetparent, returning the ref that GetParentFile() gives for the file ref passed as
 * its only argument.
 */
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LExtensions;
using Sputnik.LEnums;
using Sputnik.LFileSystem;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LDirectory;

public class USpkFuncDirGetParent : IUFunction
{
    public USpkFuncDirGetParent ()
    {

    }

    public string FunctionName { get => "dirgetparent"; }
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
        // Only null and disposed refs are refused; there is no IsFolder check, so a ref to a
        // non-folder path reaches GetParentFile as well.
        if (dirFile == null || dirFile.IsDisposed)
            { stack.Handler.ThrowException(UError.ObjectNull,
            "%s() expects a directory ref", FunctionName); stack.ResetRetVar(); return; }

        // The parent ref is placed in the return slot with the same true flag that dircreate and
        // dirgetabspath pass when they return a ref.
        stack.SetRetVar(dirFile.GetParentFile(), true);
    }
}
