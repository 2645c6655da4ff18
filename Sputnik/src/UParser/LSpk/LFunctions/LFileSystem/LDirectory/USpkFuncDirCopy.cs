/*
 * Implements the script function dircopy. It checks that it got two or three arguments, that the
 * first is a folder ref, and that the second is a ref that is not a file. It then passes both
 * absolute paths to UIo.Directory.Copy. If any check fails, it reports an error through the
 * stack's handler, resets the return value and stops, so Copy is never reached. Otherwise the bool
 * from Copy becomes the script result.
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
    /// <summary>
    /// Holds no state beyond the disposed flag. FunctionArgs builds a new empty USpkFunctionArgs on
    /// every read, and FunctionGetDefaultArg returns a new empty USv for any index.
    /// </summary>
    public class USpkFuncDirCopy : IUFunction
    {
        public USpkFuncDirCopy()
        {
        }
        public string FunctionName { get { return "dircopy"; } }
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
        /// <summary>
        /// Calling this more than once has no further effect: later calls return early, and setting
        /// the flag is the only work done.
        /// </summary>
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
            // The count is checked before any argument is evaluated, so a wrong count never
            // resolves args[0] or args[1].
            if (args.Count != 2
                && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }
            UFileRef aFileSrc;
            // The source must resolve to a ref that exists, is not disposed and reports
            // IsFolder(); a null ref, a disposed ref or a file ref all give the same ObjectNull
            // error.
            aFileSrc = args[0].GetSv(paramStack).GetFile();
            if ((aFileSrc == null)
                || (aFileSrc.IsDisposed)
                || (!aFileSrc.IsFolder()))
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a source directory ref", FunctionName);
                stack.ResetRetVar();
                return;
            }
            UFileRef aFileDst;
            aFileDst = args[1].GetSv(paramStack).GetFile();
            // The target check is looser than the source check: it only rejects refs where
            // IsFile() is true, so a ref for which both IsFile() and IsFolder() are false still
            // passes.
            if ((aFileDst == null)
                || (aFileDst.IsDisposed)
                || (aFileDst.IsFile()))
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a target directory ref", FunctionName);
                stack.ResetRetVar();
                return;
            }
            bool bOverwrite;
            // The && short-circuits, so args[2] is only evaluated when a third argument exists;
            // with two arguments, overwrite is false.
            bOverwrite = (args.Count >= 3) && args[2].GetSv(paramStack).ToBool();
            bool bResult;
            // Copy receives the absolute paths of both refs, not the refs themselves.
            bResult = UIo.Directory.Copy(aFileSrc.GetAbsolutePath(), aFileDst.GetAbsolutePath(), bOverwrite);
            stack.SetRetVar(bResult);
        }
    }
}
