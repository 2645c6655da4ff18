/*
 * Script function filesetattributes(file, attrs) that applies a numeric flag value to a file ref
 * through SetAttributes and returns the boolean that SetAttributes gives back. It is the
 * counterpart of filegetattributes, so a value read there can be passed back here. Exactly two
 * arguments are required, and the ref must be non-null, undisposed and pass IsFile. Otherwise a
 * parameter-count or ObjectNull script error is reported.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using LFileAttributes = Sputnik.LFileSystem.UIo.FileAttributes;
using Sputnik.LExtensions;
namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile;

public class USpkFuncFileSetAttributes : IUFunction
{
    public string FunctionName => "filesetattributes";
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
        if (args.Count != 2)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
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

        // The explicit enum cast accepts any number, and bits with no named flag are not filtered
        // here.
        LFileAttributes attr = (LFileAttributes)args[1].GetSv(paramStack).ToUInt64();
        bool updated = file.SetAttributes(attr);
        stack.SetRetVar(updated);
    }
}
