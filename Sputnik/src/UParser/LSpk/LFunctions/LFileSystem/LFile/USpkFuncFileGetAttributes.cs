/*
 * Script function filegetattributes(file) that reads the attributes of a file ref through
 * GetAttributes and returns them as an unsigned integer flag value. Exactly one argument is
 * required. It must be a non-null, undisposed ref for which IsFile holds. Otherwise an ObjectNull
 * script error is reported and the return value is reset.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using LFileAttributes = Sputnik.LFileSystem.UIo.FileAttributes;
using Sputnik.LExtensions;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile;

public class USpkFuncFileGetAttributes : IUFunction
{
    public string FunctionName => "filegetattributes";
    public bool IsFunction => true;
    public USpkFunctionArgs FunctionArgs => new();
    public UFunctionFlags FunctionFlags => UFunctionFlags.None;
    public bool IsFunctionDisposed { get; set; }

    public void FunctionDispose()
    {
        if (IsFunctionDisposed) return;
        IsFunctionDisposed = true;
    }

    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
    {
        return new USv();
    }

    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {
        if (args.Count != 1)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
            stack.ResetRetVar();
            return;
        }

        UFileRef file = args[0].GetSv(paramStack).GetFile();
        if (file == null || file.IsDisposed || !file.IsFile())
        {
            stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a file ref", FunctionName);
            stack.ResetRetVar();
            return;
        }

        LFileAttributes attrs = file.GetAttributes();
        // Casting through uint first keeps the result within 0 to 4294967295, so the flags reach
        // the script as a non-negative number.
        stack.SetRetVar((ulong)(uint)attrs);
    }
}
