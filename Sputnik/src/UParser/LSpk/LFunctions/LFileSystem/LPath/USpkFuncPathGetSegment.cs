/*
 * Script function pathgetsegment(ref, index) that returns one segment of a file or directory ref's
 * path, chosen by an integer index, through GetSegment. Unlike the hash functions, it makes no
 * IsFile check, so folders are accepted. Only a null or disposed ref is rejected, with an
 * ObjectNull script error and a reset return value.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LExtensions;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LPath;

public class USpkFuncPathGetSegment : IUFunction
{
    public string FunctionName => "pathgetsegment";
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
        if (file == null || file.IsDisposed)
        {
            stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a file/directory ref", FunctionName);
            stack.ResetRetVar();
            return;
        }

        // The index is converted with ToInt32 and passed on unchecked, so handling of an
        // out-of-range value is left to GetSegment.
        int arg = args[1].GetSv(paramStack).ToInt32();

        stack.SetRetVar(file.GetSegment(arg));
    }
}
