/*
 * Implements filecopy, which copies the file of one reference to the path of another and returns
 * the result of the copy. Both references are resolved first. The source must pass IsFile() and
 * the destination must not be a folder, and each failure has its own ObjectNull message. An
 * optional third argument, converted with ToBool, allows overwriting; it is false when omitted.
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
    /// filecopy( 
    ///    <filesystem.fileref>, 
    ///    <filesystem.fileref>
    ///    [,<bool overwrite (def=false)> ]
    /// ) : <bool>
    /// 
    /// Example: 
    /// filecopy( 
    ///    fileref("source.txt"), 
    ///    fileref("dest.txt")  
    /// ); // -> returns 'true'
    /// </summary>
    public class USpkFuncFileCopy : IUFunction
    {
        public USpkFuncFileCopy() { }

        public string FunctionName { get { return "filecopy"; } }
        public bool IsFunction { get { return true; } }
        /// <summary>
        /// A new, empty argument list is returned each time.
        /// </summary>
        public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
        public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }
        public bool IsFunctionDisposed { get; set; }
        /// <summary>
        /// Just records disposal; a second call exits early.
        /// </summary>
        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        /// <summary>
        /// Every index defaults to an empty USv.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }


        //*----------------------------------------------------------------------*
        public void FunctionExecute(USpkComputableList args, LEngine.UStack paramStack, LEngine.UStack stack)
        {
            // Source and destination are required; overwrite is an optional third argument.
            if (args.Count != 2 && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Get the File References
            var fileSrc = LExtensions.USvExt.GetFile(args[0].GetSv(paramStack));
            // Both arguments are resolved before either is checked, but the source is validated
            // first, so a bad destination is reported only once the source passes.
            var fileDest = LExtensions.USvExt.GetFile(args[1].GetSv(paramStack));
            // The source must report IsFile(), so a folder or a path for which IsFile() is false
            // cannot be copied.
            if (fileSrc == null || fileSrc.IsDisposed || !fileSrc.IsFile())
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a src file ref", FunctionName);
                stack.ResetRetVar();
                return;
            }
            // The destination only has to avoid being a folder; it need not exist yet.
            if (fileDest == null || fileDest.IsDisposed || fileDest.IsFolder())
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a dest file ref", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Short-circuit evaluation keeps args[2] from being read when only two arguments are
            // given; for example, filecopy(a, b) copies with overwrite set to false.
            bool overwrite = args.Count >= 3 && args[2].GetSv(paramStack).ToBool();

            // Copy receives the absolute path of each reference, not the reference objects.
            string src = fileSrc.GetAbsolutePath();
            string dest = fileDest.GetAbsolutePath();


            // normal copy
            stack.SetRetVar(Sputnik.LFileSystem.UIo.File.Copy(src, dest, overwrite));
        }
    }
}
