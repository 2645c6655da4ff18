/*
 * Implements dirgetname, returning the GetName() value of the folder ref passed as its only
 * argument.
 */
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LExtensions;
using Sputnik.LEnums;
using Sputnik.LFileSystem;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LDirectory;

public class USpkFuncDirGetName : IUFunction
{
    public USpkFuncDirGetName ()
    {

    }

    public string FunctionName { get => "dirgetname"; }
    public bool IsFunction { get => true; }
    public USpkFunctionArgs FunctionArgs { get => new(); }
    public UFunctionFlags FunctionFlags { get => UFunctionFlags.None; }
    public bool IsFunctionDisposed { get; set; }
    public void FunctionDispose() { if (IsFunctionDisposed) return; IsFunctionDisposed = true; }
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) { return new USv(); }

    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {
        // Exactly one argument is accepted; zero or two raise FunctionWrongParamCount.
        if (args.Count != 1) { stack.Handler.ThrowException(UError.FunctionWrongParamCount,
            "%s() requires 1 param", FunctionName); stack.ResetRetVar(); return; }

        UFileRef dirFile = args[0].GetSv(paramStack).GetFile();
        // Only folders get a name here: a ref that IsFolder rejects raises ObjectNull, just as a
        // null or disposed one does, instead of returning its name.
        if (dirFile == null || dirFile.IsDisposed || !dirFile.IsFolder())
            { stack.Handler.ThrowException(UError.ObjectNull,
            "%s() expects a directory ref", FunctionName); stack.ResetRetVar(); return; }

        stack.SetRetVar(dirFile.GetName());
    }
}
