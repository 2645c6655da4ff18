/*
 * Implements dirgetattributes, which reads the attribute flags of a folder ref and returns them to
 * the script as an unsigned 64-bit number.
 */
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LExtensions;
using Sputnik.LEnums;
using Sputnik.LFileSystem;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LDirectory;

public class USpkFuncDirGetAttributes : IUFunction
{
    public USpkFuncDirGetAttributes ()
    {

    }

    public string FunctionName { get => "dirgetattributes"; }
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
        // Refs that are null, disposed or rejected by IsFolder all raise ObjectNull before any
        // attributes are read.
        if (dirFile == null || dirFile.IsDisposed || !dirFile.IsFolder())
            { stack.Handler.ThrowException(UError.ObjectNull,
            "%s() expects a directory ref", FunctionName); stack.ResetRetVar(); return; }

        UIo.FileAttributes attributes = dirFile.GetAttributes();
        // Narrowing to uint before widening keeps the top 32 bits of the result zero, so a flag
        // set with bit 31 on comes back as 2147483648 rather than as a sign-extended 64-bit value.
        stack.SetRetVar((ulong)(uint)attributes);
    }
}
