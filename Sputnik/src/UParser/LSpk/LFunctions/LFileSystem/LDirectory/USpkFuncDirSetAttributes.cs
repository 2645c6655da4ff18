/*
 * Implements dirsetattributes, which writes attribute flags to a folder ref and returns the
 * boolean that SetAttributes reports.
 */
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LExtensions;
using Sputnik.LEnums;
using Sputnik.LFileSystem;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LDirectory;

public class USpkFuncDirSetAttributes : IUFunction
{
    public USpkFuncDirSetAttributes ()
    {

    }

    public string FunctionName { get => "dirsetattributes"; }
    public bool IsFunction { get => true; }
    public USpkFunctionArgs FunctionArgs { get => new(); }
    public UFunctionFlags FunctionFlags { get => UFunctionFlags.None; }
    public bool IsFunctionDisposed { get; set; }
    public void FunctionDispose() { if (IsFunctionDisposed) return; IsFunctionDisposed = true; }
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) { return new USv(); }

    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {
        // Exactly two arguments are required: the folder ref first, then the flags.
        if (args.Count != 2) { stack.Handler.ThrowException(UError.FunctionWrongParamCount,
            "%s() requires 2 params", FunctionName); stack.ResetRetVar(); return; }

        UFileRef dirFile = args[0].GetSv(paramStack).GetFile();
        // Refs that are null, disposed or not folders raise ObjectNull before any attributes are
        // written.
        if (dirFile == null || dirFile.IsDisposed || !dirFile.IsFolder())
            { stack.Handler.ThrowException(UError.ObjectNull,
            "%s() expects a directory ref", FunctionName); stack.ResetRetVar(); return; }

        // The flags are read as an unsigned 64-bit integer and cast to the attribute enum, so the
        // number returned by dirgetattributes can be passed straight in as this argument.
        UIo.FileAttributes attributes = (UIo.FileAttributes)args[1].GetSv(paramStack).ToUInt64();
        bool result = dirFile.SetAttributes(attributes);

        stack.SetRetVar(result);
    }
}
