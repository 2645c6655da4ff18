/*
 * Implements filecreate, which makes a new file for a file reference and can write initial content
 * into it. An existing file is deleted first and then recreated. A failed delete or create returns
 * false without reporting an error. With only the reference it returns true. With data it writes
 * the way fileappend does: binary as bytes, arrays as the concatenated string forms of their
 * values, and other values as text in the encoding named by the third argument, or "utf8" when
 * that is omitted.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;
using Sputnik.LUtils;
using System;
using Sputnik.LBinary;
using System.Linq;
using System.Text;

using LEngine = Sputnik.LEngine;
using LEnums = Sputnik.LEnums;
using LExtensions = Sputnik.LExtensions;
using LInterfaces = Sputnik.LInterfaces;
using LUtils = Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile
{
    /// <summary>
    /// filecreate( 
    ///    <filesystem.fileref> [, 
    ///        <bin | string> [, <encoding | utf8:iso8859:ascii>] 
    ///    ] 
    /// ) : <bool>
    /// </summary>
    public class USpkFuncFileCreate : IUFunction
    {
        public USpkFuncFileCreate() { }

        public string FunctionName { get { return "filecreate"; } }
        public bool IsFunction { get { return true; } }
        /// <summary>
        /// Each access creates a fresh, empty argument list.
        /// </summary>
        public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
        public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }
        public bool IsFunctionDisposed { get; set; }
        /// <summary>
        /// Marks the instance disposed; a repeated call returns at once.
        /// </summary>
        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        /// <summary>
        /// Any index yields a new, empty USv.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }


        //*----------------------------------------------------------------------*
        public void FunctionExecute(USpkComputableList args, LEngine.UStack paramStack, LEngine.UStack stack)
        {
            // The reference is required, and the content and the encoding are each optional.
            if (args.Count != 1 && args.Count != 2 && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1, 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Get the File References
            var fileRef = LExtensions.USvExt.GetFile(args[0].GetSv(paramStack));
            // Folders are refused, while a reference for which IsFile() is false passes, since the
            // code below creates the file.
            if (fileRef == null || fileRef.IsDisposed || fileRef.IsFolder())
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a file ref", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Remove if exist
            if (fileRef.IsFile() && !fileRef.DeleteFile())
            {
                // Deleting first means the append calls below write into a newly created file
                // instead of adding to old content. If the delete fails, the script gets false
                // rather than an error.
                stack.SetRetVar(false);
                return;
            }

            // Create File if not existing
            if (!fileRef.CreateFileIfNotExisting())
            {
                // A failed create also returns false quietly, and no data write is attempted.
                stack.SetRetVar(false);
                return;
            }

            // Check if we are getting a second arg to save some data to the file
            if (args.Count <= 1)
            {
                // With just the reference, true means any existing file was deleted and
                // CreateFileIfNotExisting succeeded.
                stack.SetRetVar(true);
                return;
            }

            // Get the file contents
            USv fileData = args[1].GetSv(paramStack);
            // The encoding name falls back to "utf8" when there is no third argument; the binary
            // branch does not use it.
            Encoding encoding = Sputnik.LFileSystem.UFileRef.StrToEncoding(args.Count >= 3 ? args[2].GetSv(paramStack).ToString() : "utf8");

            // Append calls are used in every branch; after the delete and create above, they write
            // into the freshly created file.
            switch (fileData.Type)
            {
                // Save binary
                case USvType.Binary:
                    // Binary data is written as its bytes; the encoding applies to text only.
                    stack.SetRetVar(Sputnik.LFileSystem.UIo.File.AppendAllBinary(fileRef.GetAbsolutePath(), fileData.ToBinary().Data));
                    return;

                // Save unpacking an array
                case USvType.Array:
                    using (var fStrBuffer = new Sputnik.LString.UStringBuilder())
                    {
                        // Values are concatenated in GetHashRecursive order with no separator; for
                        // example, "x" and 2 become the text "x2".
                        foreach (var kvp in fileData.GetArray().GetHashRecursive())
                        {
                            fStrBuffer.Append(kvp.Value.ToString());
                        }
                        // The string is written in one call with the encoding resolved above.
                        stack.SetRetVar(Sputnik.LFileSystem.UIo.File.AppendAllText(fileRef.GetAbsolutePath(), fStrBuffer.ToString(), encoding));
                    }
                    return;

                // Save Raw
                default:
                    // For example, a string "hi" is written as its characters in the chosen
                    // encoding, and a number as its ToString text.
                    string toStr = fileData.ToString();
                    stack.SetRetVar(Sputnik.LFileSystem.UIo.File.AppendAllText(fileRef.GetAbsolutePath(), toStr, encoding));
                    return;
            }
        }
    }
}
