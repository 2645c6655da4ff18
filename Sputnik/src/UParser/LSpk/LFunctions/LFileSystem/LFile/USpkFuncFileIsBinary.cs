/*
 * Script function fileisbinary that asks UIo.File.IsBinary about the file at the absolute path of
 * its single file-ref argument. The ref must be non-null, undisposed and pass IsFile() before the
 * file is inspected. Otherwise ObjectNull is raised, the return value is reset and execution
 * returns.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;


namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile;

public class USpkFuncFileIsBinary : IUFunction
{
    public string FunctionName => "fileisbinary";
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

        if (fileRef == null || fileRef.IsDisposed || !fileRef.IsFile())
        {
            stack.Handler.ThrowException(UError.ObjectNull, $"{FunctionName}() expects a file ref");
            stack.ResetRetVar();
            return;
        }

        // The encoding reported through the out parameter is discarded; only the boolean result
        // reaches the script.
        stack.SetRetVar(UIo.File.IsBinary(out var enc, fileRef.GetAbsolutePath()));
    }
}
