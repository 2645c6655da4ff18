/*
 * Script function filegetnamewithoutextension that returns the GetNameWithoutExtension value of
 * its single file-ref argument. It follows the same checks as filegetname: one argument, not null,
 * not disposed, and IsFile() true. When any check fails it reports through the stack's handler,
 * resets the return value and returns without reading the name.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;


namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile;

public class USpkFuncFileGetNameWithoutExtension : IUFunction
{
    public string FunctionName => "filegetnamewithoutextension";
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

        // Unlike the ref-returning functions, the result here is stored without the extra true
        // argument to SetRetVar.
        stack.SetRetVar(fileRef.GetNameWithoutExtension());
    }
}
