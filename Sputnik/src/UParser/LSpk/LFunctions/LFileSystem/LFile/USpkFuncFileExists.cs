/*
 * Implements fileexists, which tells whether a file reference points to a file by returning
 * IsFile() for it. It takes exactly one argument. A null or disposed reference is reported through
 * the stack handler instead of producing a false result.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;
using Sputnik.LBinary;
using Sputnik.LUtils;

using LEngine = Sputnik.LEngine;
using LEnums = Sputnik.LEnums;
using LExtensions = Sputnik.LExtensions;
using LInterfaces = Sputnik.LInterfaces;
using LBinary = Sputnik.LBinary;
using LFileSystem = Sputnik.LFileSystem;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile
{
    /// <summary>
    /// fileexists( 
    ///    <filesystem.fileref>
    /// ) : <bool>
    /// 
    /// Example:
    /// fileexists( 
    ///    fileref("test.txt") 
    /// ); // -> returns 'true'
    /// </summary>
    public class USpkFuncFileExists : IUFunction
    {
        public USpkFuncFileExists() { }

        public string FunctionName { get { return "fileexists"; } }
        public bool IsFunction { get { return true; } }
        /// <summary>
        /// An empty argument list is created anew on each read.
        /// </summary>
        public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
        public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }
        public bool IsFunctionDisposed { get; set; }
        /// <summary>
        /// Only records disposal; a second call returns at once.
        /// </summary>
        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        /// <summary>
        /// Every index gets an empty USv as its default.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }


        //*----------------------------------------------------------------------*
        public void FunctionExecute(USpkComputableList args, LEngine.UStack paramStack, LEngine.UStack stack)
        {
            // Only the single file reference is accepted; other counts report an error.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Get the File References
            var fileRef = LExtensions.USvExt.GetFile(args[0].GetSv(paramStack));
            // Unlike filedelete, this check does not include IsFile, so a live reference to a path
            // that is not a file reaches the final line and gets IsFile's answer.
            if (fileRef == null || fileRef.IsDisposed)
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a file ref", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // files
            stack.SetRetVar(fileRef.IsFile());
        }
    }
}
