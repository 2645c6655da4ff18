/*
 * Script function filecreatetemp that takes no arguments and returns a new file ref wrapping the
 * path from UIo.Path.GetTempFileName. Any other argument count raises FunctionWrongParamCount,
 * resets the return value and returns.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;


namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile;

public class USpkFuncFileCreateTemp : IUFunction
{
    public string FunctionName => "filecreatetemp";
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
        if (args.Count != 0)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, $"{FunctionName}() requires 0 params");
            stack.ResetRetVar();
            return;
        }

        // A new UFileRef is constructed on every call, so two calls never share a ref object.
        stack.SetRetVar(new UFileRef(UIo.Path.GetTempFileName()), true);
    }
}
