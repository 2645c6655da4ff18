/*
 * Script function pathgetsegmentcount(ref) that returns the number of segments GetSegmentCount
 * finds in a file or directory ref's path. Exactly one argument is needed. A null or disposed ref
 * reports an ObjectNull script error and resets the return value. Files and folders are both
 * accepted, because no IsFile or IsFolder test is made.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LExtensions;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LPath;

public class USpkFuncPathGetSegmentCount : IUFunction
{
    public string FunctionName => "pathgetsegmentcount";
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
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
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

        stack.SetRetVar(file.GetSegmentCount());
    }
}
