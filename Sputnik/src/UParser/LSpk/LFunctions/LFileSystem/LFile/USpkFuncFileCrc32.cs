/*
 * Script function filecrc32 that returns the CRC-32 computed by GetCrc32 on its single file-ref
 * argument. A wrong argument count, or an argument that is not an undisposed ref for which
 * IsFile() holds, is reported through the stack's handler. The return value is then reset and the
 * function returns without hashing.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;


namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile;

public class USpkFuncFileCrc32 : IUFunction
{
    public string FunctionName => "filecrc32";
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
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, $"{FunctionName}() requires 1 param");
            stack.ResetRetVar();
            return;
        }

        var fileRef = args[0].GetSv(paramStack).GetFile();

        // Null, disposed and non-file refs share one ObjectNull error, so a script cannot tell
        // these three cases apart from the error code alone.
        if (fileRef == null || fileRef.IsDisposed || !fileRef.IsFile())
        {
            stack.Handler.ThrowException(UError.ObjectNull, $"{FunctionName}() expects a file ref");
            stack.ResetRetVar();
            return;
        }

        stack.SetRetVar(fileRef.GetCrc32());
    }
}
