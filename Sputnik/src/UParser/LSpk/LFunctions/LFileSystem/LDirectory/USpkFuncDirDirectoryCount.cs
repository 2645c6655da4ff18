/*
 * Implements the script function dirdirectorycount, which asks a directory ref for FolderCount and
 * returns that ulong as the script result. The first argument must be a live folder ref. An
 * optional second argument supplies a pattern and an optional third a deep flag. A count outside
 * one to three, or a bad directory ref, is reported through the handler and leaves the return
 * value reset.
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
    public class USpkFuncDirDirectoryCount : IUFunction
    {
        public USpkFuncDirDirectoryCount()
        {
        }
        public string FunctionName { get { return "dirdirectorycount"; } }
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

            // Accepts one, two or three arguments; any other count is rejected before the
            // directory argument is resolved.
            if (args.Count != 1
                && args.Count != 2
                && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1, 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }
            UFileRef aFile;
            // The ref must be non-null, not disposed and a folder; all three failures share the
            // ObjectNull error.
            aFile = args[0].GetSv(paramStack).GetFile();
            if ((aFile == null)
                || (aFile.IsDisposed)
                || (!aFile.IsFolder()))
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a directory ref", FunctionName);
                stack.ResetRetVar();
                return;
            }
            string sPattern;
            // With one argument the pattern is the empty string. Otherwise args[1] is converted
            // with ToString, whatever its type.
            sPattern = (args.Count >= 2) ? args[1].GetSv(paramStack).ToString() : "";
            bool bDeep;
            // Deep is false unless a third argument is given and ToBool yields true.
            bDeep = (args.Count >= 3) && args[2].GetSv(paramStack).ToBool();
            ulong uiCount;
            // FolderCount receives both values exactly as derived above, and the ulong result is
            // stored without conversion.
            uiCount = aFile.FolderCount(sPattern, bDeep);
            stack.SetRetVar(uiCount);
        }
    }
}
