/*
 * Implements fileappendbinary, which appends bytes to the file named by a file reference without
 * any text encoding step. After checking for exactly two arguments and a live, non-folder
 * reference, it creates the file if it does not exist. It then chooses the bytes by the data's
 * type: a binary value's own Data, an array's values each converted with ToBinary and gathered in
 * a UByteBuffer, or any other value's ToBinary bytes. The result of AppendAllBinary is returned.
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

using LEngine = Sputnik.LEngine;
using LEnums = Sputnik.LEnums;
using LExtensions = Sputnik.LExtensions;
using LInterfaces = Sputnik.LInterfaces;
using LUtils = Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile
{
    /// <summary>
    /// fileappendbinary( 
    ///    <filesystem.fileref>, 
    ///    <bin | string>
    /// ) : <bool>
    /// </summary>
    public class USpkFuncFileAppendBinary : IUFunction
    {
        public USpkFuncFileAppendBinary() { }

        public string FunctionName { get { return "fileappendbinary"; } }
        public bool IsFunction { get { return true; } }
        /// <summary>
        /// Argument metadata is an empty list, rebuilt on every access.
        /// </summary>
        public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
        public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }
        public bool IsFunctionDisposed { get; set; }
        /// <summary>
        /// Sets the disposed flag once and does nothing more.
        /// </summary>
        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        /// <summary>
        /// Each index defaults to a new empty USv.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }


        //*----------------------------------------------------------------------*
        public void FunctionExecute(USpkComputableList args, LEngine.UStack paramStack, LEngine.UStack stack)
        {
            // Only the reference and the data are taken; there is no encoding argument here.
            if (args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Get the File Reference
            var fileRef = LExtensions.USvExt.GetFile(args[0].GetSv(paramStack));
            // Folders are refused, while a reference that is not yet an existing file passes,
            // because the file is created right after this check.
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

            // The data's type decides how its bytes are obtained; every branch ends in
            // AppendAllBinary.
            switch (fileData.Type)
            {
                // Save binary
                case USvType.Binary:
                    UByteString fileData_bin = fileData.ToBinary();
                    stack.SetRetVar(Sputnik.LFileSystem.UIo.File.AppendAllBinary(fileRef.GetAbsolutePath(), fileData_bin.Data));
                    return;

                // Save unpacking an array
                case USvType.Array:
                    using (var fBuffer = new UByteBuffer())
                    {
                        foreach (var kvp in fileData.GetArray().GetHashRecursive())
                        {
                            // Each element's bytes are appended in iteration order with nothing
                            // between them; for example, elements of 2 and 3 bytes give a single
                            // 5-byte write.
                            fBuffer.Append(kvp.Value.ToBinary().Data);
                        }
                        // ReadAll runs inside the using block, before the buffer is disposed.
                        stack.SetRetVar(Sputnik.LFileSystem.UIo.File.AppendAllBinary(fileRef.GetAbsolutePath(), fBuffer.ReadAll()));
                    }
                    return;

                // Save Raw
                default:
                    // Strings and other scalars also go through ToBinary, so their bytes come from
                    // that conversion rather than from an encoding argument.
                    byte[] fileData_bin_raw = fileData.ToBinary().Data;
                    stack.SetRetVar(Sputnik.LFileSystem.UIo.File.AppendAllBinary(fileRef.GetAbsolutePath(), fileData_bin_raw));
                    return;
            }
        }
    }
}
