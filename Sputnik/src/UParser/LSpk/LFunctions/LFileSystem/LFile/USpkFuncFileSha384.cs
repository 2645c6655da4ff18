/*
 * Script function filesha384(file) that returns the SHA-384 digest produced by GetSha384 for a
 * file ref. Exactly one argument is needed. A null or disposed ref, or one that fails IsFile,
 * reports an ObjectNull script error, resets the return value and skips hashing.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LExtensions;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile;

public class USpkFuncFileSha384 : IUFunction
{
    public string FunctionName => "filesha384";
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
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 params", FunctionName);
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

        // The digest from GetSha384 is stored with true as the second argument of SetRetVar, the
        // same call shape that filesha512 uses.
        stack.SetRetVar(file.GetSha384(), true);
    }
}
