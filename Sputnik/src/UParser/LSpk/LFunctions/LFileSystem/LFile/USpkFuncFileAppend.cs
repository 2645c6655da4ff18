/*
 * Implements fileappend, which adds data to the end of the file named by a file reference and
 * returns the result of the append call. It checks for two or three arguments and a live reference
 * that is not a folder, then creates the file if it does not exist. The write path depends on the
 * data's type. Binary data is appended as raw bytes. For an array, every value from
 * GetHashRecursive is converted to a string and the results are concatenated. Any other value is
 * appended as its string form. Text is encoded with StrToEncoding of the third argument, or of
 * "utf8" when that argument is absent.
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
    /// fileappend( 
    ///    <filesystem.fileref>, 
    ///    <bin | string> [, <encoding | utf8:iso8859:ascii>]
    /// ) : <bool>
    /// </summary>
    public class USpkFuncFileAppend : IUFunction
    {
        public USpkFuncFileAppend() { }

        public string FunctionName { get { return "fileappend"; } }
        public bool IsFunction { get { return true; } }
        /// <summary>
        /// Returns a fresh, empty argument description on each call.
        /// </summary>
        public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
        public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }
        public bool IsFunctionDisposed { get; set; }
        /// <summary>
        /// Disposal only records the flag; later calls return immediately.
        /// </summary>
        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        /// <summary>
        /// Any index gets a new empty USv.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }


        //*----------------------------------------------------------------------*
        public void FunctionExecute(USpkComputableList args, LEngine.UStack paramStack, LEngine.UStack stack)
        {
            // The encoding argument is optional, so two or three arguments are accepted.
            if (args.Count != 2 && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Get the File Reference
            var fileRef = LExtensions.USvExt.GetFile(args[0].GetSv(paramStack));
            // The check uses IsFolder rather than IsFile, so the reference does not have to point
            // to an existing file at this point.
            if (fileRef == null || fileRef.IsDisposed || fileRef.IsFolder())
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a file ref", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Create File if not existing
            fileRef.CreateFileIfNotExisting(); // needs creation rights !!!

            // Get the file contents
            USv fileData = args[1].GetSv(paramStack);
            // The encoding is resolved before the type switch, even though the binary branch does
            // not use it.
            Encoding encoding = Sputnik.LFileSystem.UFileRef.StrToEncoding(args.Count >= 3 ? args[2].GetSv(paramStack).ToString() : "utf8");

            switch (fileData.Type)
            {
                // Save binary
                case USvType.Binary:
                    // Binary data is appended as its bytes; the encoding applies to text only.
                    stack.SetRetVar(Sputnik.LFileSystem.UIo.File.AppendAllBinary(fileRef.GetAbsolutePath(), fileData.ToBinary().Data));
                    return;

                // Save unpacking an array
                case USvType.Array:
                    // The builder is disposed by the using block after its text has been appended.
                    using (var fStrBuffer = new Sputnik.LString.UStringBuilder())
                    {
                        // Values are joined in the order GetHashRecursive yields them, with no
                        // separator; for example, values "a" and 1 give "a1".
                        foreach (var kvp in fileData.GetArray().GetHashRecursive())
                        {
                            fStrBuffer.Append(kvp.Value.ToString());
                        }
                        // The whole concatenated string is appended in one call, with the chosen
                        // encoding.
                        stack.SetRetVar(Sputnik.LFileSystem.UIo.File.AppendAllText(fileRef.GetAbsolutePath(), fStrBuffer.ToString(), encoding));
                    }
                    return;

                // Save Raw
                default:
                    // Numbers, booleans and other non-binary, non-array values are appended as
                    // their ToString text, not as bytes.
                    string toStr = fileData.ToString();
                    stack.SetRetVar(Sputnik.LFileSystem.UIo.File.AppendAllText(fileRef.GetAbsolutePath(), toStr, encoding));
                    return;
            }
        }
    }
}
