/*
 * Implements direxists, returning the result of IsFolder() for the directory ref given as its
 * single argument.
 */
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LExtensions;
using Sputnik.LEnums;
using Sputnik.LFileSystem;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LDirectory;

public class USpkFuncDirExists : IUFunction
{
    public USpkFuncDirExists ()
    {

    }

    public string FunctionName { get => "direxists"; }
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

        // Unlike dircreate, there is no fallback to a path string here. Only a live ref reaches
        // IsFolder, and a null or disposed one raises ObjectNull instead of returning false.
        UFileRef dirFile = args[0].GetSv(paramStack).GetFile();
        if (dirFile == null || dirFile.IsDisposed)
            { stack.Handler.ThrowException(UError.ObjectNull,
            "%s() expects a directory ref", FunctionName); stack.ResetRetVar(); return; }

        // Whatever boolean IsFolder gives for the live ref is the script's answer.
        stack.SetRetVar(dirFile.IsFolder());
    }
}
