/*
 * Script function filesha256 that returns the SHA-256 value computed by GetSha256 on its single
 * file-ref argument. It validates the same way as filesha1: one argument, not null, not disposed,
 * and IsFile() true. On failure the handler gets the error, the return value is reset and the
 * function returns before hashing.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;
using static System.String;


namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile;

public class USpkFuncFileSha256 : IUFunction
{
    public string FunctionName => "filesha256";
    public bool IsFunction => true;

    public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

    public UFunctionFlags FunctionFlags => UFunctionFlags.None;
    public bool IsFunctionDisposed { get; set; }

    public void FunctionDispose()
    {
        if (IsFunctionDisposed) return;

        IsFunctionDisposed = true;
    }

    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) => new USv();

    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {
        if (args.Count != 1)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, $"{FunctionName}() requires 1 params");
            stack.ResetRetVar();
            return;
        }

        var fileRef = args[0].GetSv(paramStack).GetFile();

        if (fileRef == null || fileRef.IsDisposed || !fileRef.IsFile())
        {
            stack.Handler.ThrowException(UError.ObjectNull, $"{FunctionName}() expects a file ref");
            stack.ResetRetVar();
            return;
        }

        // The result is stored with the true flag, matching filemd5 and filesha1, so the three
        // hash functions return their values the same way.
        stack.SetRetVar(fileRef.GetSha256(), true);
    }
}
