/*
 * Implements filedelete, which removes the file a file reference points to and returns the result
 * of DeleteFile. It takes exactly one argument and requires a live reference for which IsFile() is
 * true. Otherwise it reports ObjectNull through the stack handler and resets the return value.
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
    /// filedelete( 
    ///    <filesystem.fileref>
    /// ) : <bool>
    /// 
    /// Example: 
    /// filedelete( 
    /// fileref("test.txt") 
    /// ); // -> returns 'true'
    /// </summary>
    public class USpkFuncFileDelete : IUFunction
    {
        public USpkFuncFileDelete() { }

        public string FunctionName { get { return "filedelete"; } }
        public bool IsFunction { get { return true; } }
        /// <summary>
        /// Returns a new, empty argument description every time.
        /// </summary>
        public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
        public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }
        public bool IsFunctionDisposed { get; set; }
        /// <summary>
        /// Disposal only sets the flag; later calls return early.
        /// </summary>
        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        /// <summary>
        /// Each index defaults to a fresh, empty USv.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }


        //*----------------------------------------------------------------------*
        public void FunctionExecute(USpkComputableList args, LEngine.UStack paramStack, LEngine.UStack stack)
        {
            // The file reference is the only argument accepted.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Get the File References
            var fileRef = LExtensions.USvExt.GetFile(args[0].GetSv(paramStack));
            // When IsFile() is false the call ends with an error rather than a false return, so
            // DeleteFile is reached only after IsFile() reported true.
            if (fileRef == null || fileRef.IsDisposed || !fileRef.IsFile())
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a file ref", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Whatever DeleteFile returns becomes the script's return value directly.
            stack.SetRetVar(fileRef.DeleteFile());
        }
    }
}
