/*
 * Script function filematch that tests a file ref's GetName value against a glob pattern with
 * UGlob.FnMatch and returns the match result. It takes a file ref, a pattern string and an
 * optional integer of match options. Only the name is matched, not the full path, so a pattern
 * with directory parts is compared against the bare name.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;


namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile;

public class USpkFuncFileMatch : IUFunction
{
    public string FunctionName => "filematch";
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
        if (args.Count != 2 && args.Count != 3)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, $"{FunctionName}() requires 2 or 3 params");
            stack.ResetRetVar();
            return;
        }

        var fileRef = args[0].GetSv(paramStack).GetFile();
        // Both arguments are evaluated before the ref is validated, so the pattern expression
        // still runs when the ref turns out to be null or disposed.
        var pattern = args[1].GetSv(paramStack).ToString();

        if (fileRef == null || fileRef.IsDisposed)
        {
            stack.Handler.ThrowException(UError.ObjectNull, $"{FunctionName}() expects a src file ref");
            stack.ResetRetVar();
            return;
        }

        if (args.Count >= 3)
        {
            // The raw integer is cast straight to UGlobMatchOptions, so scripts pass the numeric
            // value of the flags they want.
            var options = args[2].GetSv(paramStack).ToInt32();

            // Each branch creates its own UGlob, which the using declaration disposes when the
            // branch ends.
            using var glob = new UGlob();
            stack.SetRetVar(glob.FnMatch(pattern, fileRef.GetName(), (UGlobMatchOptions)options));
        }
        else
        {
            using var glob = new UGlob();
            stack.SetRetVar(glob.FnMatch(pattern, fileRef.GetName()));
        }
    }
}
