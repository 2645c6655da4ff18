/*
 * Script function filegetextension that returns the extension reported by GetExtension for its
 * single file-ref argument. The argument must be non-null, undisposed and pass IsFile(). Otherwise
 * ObjectNull is raised, the return value is reset and the function returns before the extension is
 * read. Pair it with filehasextension when only a yes/no answer is needed.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;


namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile;

public class USpkFuncFileGetExtension : IUFunction
{
    public string FunctionName => "filegetextension";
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

        // Unlike filehasextension, this requires IsFile(), so a ref to a path that is not a file
        // is rejected here.
        if (fileRef == null || fileRef.IsDisposed || !fileRef.IsFile())
        {
            stack.Handler.ThrowException(UError.ObjectNull, $"{FunctionName}() expects a file ref");
            stack.ResetRetVar();
            return;
        }

        stack.SetRetVar(fileRef.GetExtension(), true);
    }
}
