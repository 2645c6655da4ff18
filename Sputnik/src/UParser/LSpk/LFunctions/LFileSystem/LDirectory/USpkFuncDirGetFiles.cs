/*
 * Implements dirgetfiles, the file-listing twin of dirgetdirectories. It picks the directory,
 * using the current working directory if none is given, and reads an optional pattern and
 * recursion flag. It then collects refs through GetFiles and returns them as a new script array.
 */
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LExtensions;
using Sputnik.LEnums;
using Sputnik.LFileSystem;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LDirectory;

public class USpkFuncDirGetFiles : IUFunction
{
    public USpkFuncDirGetFiles ()
    {

    }

    public string FunctionName { get => "dirgetfiles"; }
    public bool IsFunction { get => true; }
    public USpkFunctionArgs FunctionArgs { get => new(); }
    public UFunctionFlags FunctionFlags { get => UFunctionFlags.None; }
    public bool IsFunctionDisposed { get; set; }
    public void FunctionDispose() { if (IsFunctionDisposed) return; IsFunctionDisposed = true; }
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) { return new USv(); }

    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {
        if (args.Count != 0 && args.Count != 1 && args.Count != 2 && args.Count != 3)
        { stack.Handler.ThrowException(UError.FunctionWrongParamCount,
            "%s() requires 0, 1, 2 or 3 params", FunctionName); stack.ResetRetVar(); return; }

        UFileRef dirFile = args.Count >= 1 ?
            args[0].GetSv(paramStack).GetFile() :
            new(UIo.Directory.GetCurrentDirectory());
        // The folder test also applies to the working-directory default, so a current directory
        // that IsFolder rejects raises ObjectNull as well.
        if (dirFile == null || dirFile.IsDisposed || !dirFile.IsFolder())
            { stack.Handler.ThrowException(UError.ObjectNull,
            "%s() expects a directory ref", FunctionName); stack.ResetRetVar(); return; }

        string pattern = args.Count >= 2 ? args[1].GetSv(paramStack).ToString() : "";
        // The defaults are an empty pattern and no recursion, so dirgetfiles(d, "*.cs") searches
        // only d itself.
        bool recursive = args.Count >= 3 ? args[2].GetSv(paramStack).ToBool() : false;

        UFileRef[] files = dirFile.GetFiles(pattern, recursive);

        UAv global = new();
        // Each ref goes into the array as a scalar holding an object value, keeping the order from
        // GetFiles; when no files are found the result is an empty array.
        foreach (UFileRef file in files) global.Push(new USv(new UOv(file)));

        stack.SetRetVar(global);
    }
}
