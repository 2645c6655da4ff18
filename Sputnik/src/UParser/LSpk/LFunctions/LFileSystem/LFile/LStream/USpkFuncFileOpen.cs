/*
 * Implements the script function fileopen, which opens a stream on a file ref and returns it. The
 * optional second argument is a mode string of up to three slash-separated segments, read in order
 * as file mode, access and share. Each recognised segment replaces the defaults of Open, Read and
 * share Read. GetStream receives the three values, and the stream it returns is the script result.
 * Bad arguments are reported through the handler, but a null stream only resets the return value.
 */
using System;
using LumenWorks.Framework.IO.Csv;
using System.IO;
using Sputnik.LBinary;
using Sputnik.LFileSystem;
using Sputnik.LEngine;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile.LStream
{
    using Sputnik.LInterfaces;
    using Sputnik.LEnums;
	using Sputnik.LExtensions;
    using System;
    
    public class USpkFuncFileOpen : IUFunction
    {
        public USpkFuncFileOpen()
        {
        }
        public string FunctionName { get { return "fileopen"; } }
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
            // One or two arguments are accepted; the mode string is optional.
            if (args.Count != 1
                && args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }
            UFileRef aFile;
            // Only folder refs are rejected, apart from null or disposed ones. A ref for which
            // IsFolder() is false passes even if no file exists at its path, which lets modes such
            // as "c" or "oc" proceed.
            aFile = args[0].GetSv(paramStack).GetFile();
            if ((aFile == null)
                || (aFile.IsDisposed)
                || (aFile.IsFolder()))
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a file ref", FunctionName);
                stack.ResetRetVar();
                return;
            }
            System.IO.FileMode aiFileMode;
            aiFileMode = System.IO.FileMode.Open;
            System.IO.FileAccess aiFileAccess;
            aiFileAccess = System.IO.FileAccess.Read;
            System.IO.FileShare aiFileShare;
            aiFileShare = System.IO.FileShare.Read;
            string auiModes;
            // The default string "o/r/r" maps to the same values as the initial defaults, so
            // omitting the argument and passing "o/r/r" behave alike.
            auiModes = (args.Count >= 2) ? args[1].GetSv(paramStack).ToString() : "o/r/r";
            string[] auiModesSplitted;
            // Any missing segment keeps its default, except that a write-only mode defaults to
            // Write access, so "c" alone means Create, Write access and share Read.
            auiModesSplitted = auiModes.Split('/');
            // Split always returns at least one element, even for an empty string, so this block
            // always runs; an empty or unknown first segment matches no case and keeps Open.
            if (auiModesSplitted.Length >= 1)
            {
                // Matching is case-insensitive through ToLower(). Unknown tokens fall through with
                // no error. "o" and "oc" leave access alone, so "oc" alone gives OpenOrCreate with
                // Read access.
                switch (auiModesSplitted[0].ToLower())
                {
                    case "a": aiFileMode = System.IO.FileMode.Append; aiFileAccess = System.IO.FileAccess.Write; break;
                    case "c": aiFileMode = System.IO.FileMode.Create; aiFileAccess = System.IO.FileAccess.Write; break;
                    case "cn": aiFileMode = System.IO.FileMode.CreateNew; aiFileAccess = System.IO.FileAccess.Write; break;
                    case "o": aiFileMode = System.IO.FileMode.Open; break;
                    case "oc": aiFileMode = System.IO.FileMode.OpenOrCreate; break;
                    case "t": aiFileMode = System.IO.FileMode.Truncate; aiFileAccess = System.IO.FileAccess.Write; break;
                }
            }
            // The access segment is applied after the mode segment and overrides any access set
            // there. For example, "a/rw" first sets Write from "a", then ReadWrite from "rw".
            if (auiModesSplitted.Length >= 2)
            {
                switch (auiModesSplitted[1].ToLower())
                {
                    case "r": aiFileAccess = System.IO.FileAccess.Read; break;
                    case "w": aiFileAccess = System.IO.FileAccess.Write; break;
                    case "rw": aiFileAccess = System.IO.FileAccess.ReadWrite; break;
                }
            }
            // A third segment sets sharing. For example, "oc/rw/n" traces to OpenOrCreate,
            // ReadWrite and FileShare.None. Segments beyond the third are ignored.
            if (auiModesSplitted.Length >= 3)
            {
                switch (auiModesSplitted[2].ToLower())
                {
                    case "d": aiFileShare = System.IO.FileShare.Delete; break;
                    case "i": aiFileShare = System.IO.FileShare.Inheritable; break;
                    case "n": aiFileShare = System.IO.FileShare.None; break;
                    case "r": aiFileShare = System.IO.FileShare.Read; break;
                    case "w": aiFileShare = System.IO.FileShare.Write; break;
                    case "rw": aiFileShare = System.IO.FileShare.ReadWrite; break;
                }
            }
            UStreamRef aStream;
            aStream = aFile.GetStream(aiFileMode, aiFileAccess, aiFileShare);
            // A null stream is not reported through the handler; the script only sees a reset
            // return value.
            if (aStream == null)
            {
                stack.ResetRetVar();
                return;
            }
            stack.SetRetVar(aStream, true);
        }
    }
}
