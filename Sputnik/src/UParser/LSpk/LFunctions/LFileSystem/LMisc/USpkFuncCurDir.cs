/*
 * Script function curdir([dir]) that reads or changes the current directory, depending on the
 * argument count. With no argument it wraps the current directory path in a new UFileRef and
 * returns it. With one argument it sets the current directory to the absolute path of a directory
 * ref and returns the result of SetCurrentDirectory. More than one argument is a parameter-count
 * error.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LExtensions;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LMisc;

public class USpkFuncCurDir : IUFunction
{
    public string FunctionName => "curdir";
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
        if (args.Count != 0 && args.Count != 1)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 0 or 1 param", FunctionName);
            stack.ResetRetVar();
            return;
        }

        if (args.Count > 0)
        {
            UFileRef temp = args[0].GetSv(paramStack).GetFile();
            // IsFolder is required here, so a file ref is rejected even when it is a live,
            // undisposed ref.
            if (temp == null || temp.IsDisposed || !temp.IsFolder())
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a directory ref", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // The absolute path is used so that a relative ref gives a full path to
            // SetCurrentDirectory.
            stack.SetRetVar(UIo.Directory.SetCurrentDirectory(temp.GetAbsolutePath()));
        }
        else
        {
            stack.SetRetVar((object)new UFileRef(UIo.Directory.GetCurrentDirectory()), true);
        }
    }
}
