/*
 * Script function filegetparent that returns the ref given by GetParentFile for its single
 * file-ref argument. There is no IsFile() test, so a ref to any kind of path is accepted, as long
 * as it is neither null nor disposed. A wrong argument count or a null or disposed ref reports an
 * error, resets the return value and returns.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LInterfaces;


namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile;

public class USpkFuncFileGetParent : IUFunction
{
    public string FunctionName => "filegetparent";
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

        if (fileRef == null || fileRef.IsDisposed)
        {
            stack.Handler.ThrowException(UError.ObjectNull, $"{FunctionName}() expects a file ref");
            stack.ResetRetVar();
            return;
        }

        // The ref from GetParentFile is stored with the same true flag that the other
        // ref-returning functions pass to SetRetVar.
        stack.SetRetVar(fileRef.GetParentFile(), true);
    }
}
