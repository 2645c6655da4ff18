/*
 * Implements filereadinto, which reads from an open stream reference into the byte array of a
 * binary script value. It first checks for two to four arguments and a live UStreamRef. It then
 * makes sure the second argument holds binary data, replacing any other value with an empty
 * UByteString. That value's Data array is passed to one of three ReadInto overloads, chosen by
 * argument count, and ReadInto's result becomes the return value.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;
using System;
using System.Linq;
using Sputnik.LUtils;

using LBinary = Sputnik.LBinary;
using LEngine = Sputnik.LEngine;
using LEnums = Sputnik.LEnums;
using LExtensions = Sputnik.LExtensions;
using LInterfaces = Sputnik.LInterfaces;
using LUtils = Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile.LStream
{
    /// <summary>
    /// filereadinto( 
    ///    <filesystem.filestream>,
    ///    <bin target> [,
    ///    <int> [, <int>] ]
    /// ) : <string | int>
    /// </summary>
    public class USpkFuncFileReadInto : IUFunction
    {
        public USpkFuncFileReadInto() { }

        public string FunctionName { get { return "filereadinto"; } }
        public bool IsFunction { get { return true; } }
        /// <summary>
        /// Built anew each time and left empty.
        /// </summary>
        public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
        public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }
        public bool IsFunctionDisposed { get; set; }
        /// <summary>
        /// Marks the function disposed; a second call is a no-op.
        /// </summary>
        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }


        //*----------------------------------------------------------------------*
        public void FunctionExecute(USpkComputableList args, LEngine.UStack paramStack, LEngine.UStack stack)
        {
            // Two, three or four arguments are accepted: stream, target, then up to two integers.
            if (args.Count != 2 && args.Count != 3 && args.Count != 4)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2, 3 or 4 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Get the Stream Reference
            var fileWriteAsArg = args[0].GetSv(paramStack);
            var fileStreamRef = fileWriteAsArg.GetObject<UStreamRef>();
            // ReadInto is only reached when the reference is non-null and IsDisposed is false.
            if (fileStreamRef == null || fileStreamRef.IsDisposed)
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a file stream", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Get the binary target that will be written into
            USv arg1 = args[1].GetSv(paramStack);
            // A target of any other type is overwritten in place with an empty byte string, so the
            // argument value itself changes before any read happens.
            if (arg1.Type != LEnums.USvType.Binary)
            {
                arg1.SetValueBinary(new UByteString());
            }

            // the binary "target"
            var targ_bin = arg1.ToBinary();
            // There is no default branch because the count check leaves only 2, 3 or 4, and each
            // case returns.
            switch (args.Count)
            {
                // Filesystem.file_stream.file_read_into( target_bin as ref ) 
                case 2:
                    {
                        // The whole Data array of the target is passed, and the amount read is
                        // decided inside ReadInto.
                        stack.SetRetVar(fileStreamRef.ReadInto(targ_bin.Data));
                        return;
                    }

                // Filesystem.file_stream.file_read_into( target_bin as ref ) 
                case 3:
                    {
                        // The third argument is converted to a 32-bit integer and passed after the
                        // buffer.
                        int targ_bin_len = args[2].GetSv(paramStack).ToInt32();
                        stack.SetRetVar(fileStreamRef.ReadInto(targ_bin.Data, targ_bin_len));
                        return;
                    }

                // Filesystem.file_stream.file_read_into( target_bin as ref ) 
                case 4:
                    {
                        int targ_bin_len = args[2].GetSv(paramStack).ToInt32();
                        // The fourth argument is converted with ToInt32 and becomes the last
                        // ReadInto argument; for example, filereadinto(s, b, 16, 4) passes 16 and
                        // then 4.
                        int stream_len = args[3].GetSv(paramStack).ToInt32();
                        stack.SetRetVar(fileStreamRef.ReadInto(targ_bin.Data, targ_bin_len, stream_len));
                        return;
                    }
            }
        }
    }
}
