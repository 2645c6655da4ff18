/*
 * Implements file, which turns its single argument into a file reference for scripts. If the
 * argument already resolves to a live UFileRef, the result of Clone on it is returned. Otherwise a
 * new UFileRef is built from the argument's string form. Either way the reference is stored as the
 * return value.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

using LBinary = Sputnik.LBinary;
using LEngine = Sputnik.LEngine;
using LEnums = Sputnik.LEnums;
using LExtensions = Sputnik.LExtensions;
using LInterfaces = Sputnik.LInterfaces;
using LUtils = Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile
{
    /// <summary>
    /// file( 
    ///    <string | fileref> 
    /// ) : <fileref>
    /// </summary>
    public class USpkFuncFile : IUFunction
    {
        public USpkFuncFile() { }

        public string FunctionName { get { return "file"; } }
        public bool IsFunction { get { return true; } }
        /// <summary>
        /// A new, empty argument list is created per access.
        /// </summary>
        public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
        public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }
        public bool IsFunctionDisposed { get; set; }
        /// <summary>
        /// Only sets IsFunctionDisposed; a repeated call returns early.
        /// </summary>
        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        /// <summary>
        /// Defaults are an empty USv for every index.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }


        //*----------------------------------------------------------------------*
        public void FunctionExecute(USpkComputableList args, LEngine.UStack paramStack, LEngine.UStack stack)
        {
            // Exactly one argument, a path string or a file reference, is accepted.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Get the File References
            var filePathSv = args[0].GetSv(paramStack);
            // GetFile tries to read a file reference out of the argument; a plain string is
            // handled by the branch below when this gives null.
            var fileRef = LExtensions.USvExt.GetFile(filePathSv);
            // A disposed reference takes the same branch as a plain value, so the argument's
            // ToString result becomes the path.
            if (fileRef == null || fileRef.IsDisposed)
            {
                // For example, file("a.txt") builds a new UFileRef from the string "a.txt".
                fileRef = new Sputnik.LFileSystem.UFileRef(filePathSv.ToString());
            }
            else
            {
                // An existing reference is not handed back itself; the script receives what Clone
                // returns.
                fileRef = fileRef.Clone(); // Clone prevent direct access
            }

            stack.SetRetVar(fileRef, true);
        }
    }
}
