/*
 * Implements the script function dirdelete. It validates a directory ref and returns the bool from
 * DeleteFolder, which receives a flag taken from an optional second argument. A wrong argument
 * count, or a first argument that is null, disposed or not a folder, is reported through the
 * handler with the return value reset. In that case DeleteFolder is never called.
 */
using LumenWorks.Framework.IO.Csv;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LFileSystem;
using Sputnik.LBinary;
using Sputnik.LExtensions;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LDirectory
{
    public class USpkFuncDirDelete : IUFunction
    {
        public USpkFuncDirDelete()
        {
        }
        public string FunctionName { get { return "dirdelete"; } }
        public bool IsFunction { get { return true; } }
        
        public USpkFunctionArgs FunctionArgs
        {
            get
            {
                USpkFunctionArgs aArgs = new USpkFunctionArgs();
                return aArgs;
            }
        }
        public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }
        
        public bool IsFunctionDisposed { get; set; }
        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
                return;
            IsFunctionDisposed = true;
        }
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }
        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // One or two arguments are accepted; any other count fails before args[0] is
            // evaluated.
            if (args.Count != 1
                && args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            UFileRef aFile;
            // Only a live folder ref passes. A file ref is rejected here rather than handed to
            // DeleteFolder.
            aFile = args[0].GetSv(paramStack).GetFile();
            if ((aFile == null)
                || (aFile.IsDisposed)
                || (!aFile.IsFolder()))
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a directory ref", FunctionName);
                stack.ResetRetVar();
                return;
            }
            bool bOverwrite;
            // The flag is false with one argument. With two, it is args[1] converted by ToBool;
            // that argument is only evaluated when present.
            bOverwrite = (args.Count >= 2) && args[1].GetSv(paramStack).ToBool();
            // The flag goes to DeleteFolder as is, and its bool result is returned directly to the
            // script.
            stack.SetRetVar(aFile.DeleteFolder(bOverwrite));
        }
    }
}
