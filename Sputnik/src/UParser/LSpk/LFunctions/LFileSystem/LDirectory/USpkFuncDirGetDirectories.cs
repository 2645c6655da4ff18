/*
 * Implements dirgetdirectories, which lists the subfolders of a directory as a script array. The
 * directory, pattern and recursion flag are each optional. It resolves the folder and passes the
 * pattern and flag to GetFolders. Each returned ref is then wrapped as an object value and pushed
 * into a new array, in the order GetFolders gave them.
 */
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LExtensions;
using Sputnik.LEnums;
using Sputnik.LFileSystem;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LDirectory;

public class USpkFuncDirGetDirectories : IUFunction
{
    public USpkFuncDirGetDirectories ()
    {

    }

    public string FunctionName { get => "dirgetdirectories"; }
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

        // With no arguments the process's current working directory is used, so
        // dirgetdirectories() lists the working directory with an empty pattern and no recursion.
        UFileRef dirFile = args.Count >= 1 ?
            args[0].GetSv(paramStack).GetFile() :
            new(UIo.Directory.GetCurrentDirectory());
        // The folder test covers both the passed ref and the working-directory default.
        if (dirFile == null || dirFile.IsDisposed || !dirFile.IsFolder())
            { stack.Handler.ThrowException(UError.ObjectNull,
            "%s() expects a directory ref", FunctionName); stack.ResetRetVar(); return; }

        string pattern = args.Count >= 2 ? args[1].GetSv(paramStack).ToString() : "";
        bool recursive = args.Count >= 3 ? args[2].GetSv(paramStack).ToBool() : false;

        UFileRef[] folders = dirFile.GetFolders(pattern, recursive);

        UAv global = new();
        // An empty folder list yields an empty array, not an error.
        foreach (UFileRef folder in folders) global.Push(new USv(new UOv(folder)));

        stack.SetRetVar(global);
    }
}
