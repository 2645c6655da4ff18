/*
 * Implements the script function fileposition, which reads or sets a stream's position depending
 * on the argument count. With one argument it returns GetPosition(). With two, it converts the
 * second with ToInt64, passes it to SetPosition and returns that call's result. The stream
 * argument is checked for null and disposal first, and failures go through the handler with the
 * return value reset.
 */
using System;
using LumenWorks.Framework.IO.Csv;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LFileSystem;
using Sputnik.LBinary;
using Sputnik.LExtensions;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile.LStream
{
    public class USpkFuncFilePosition : IUFunction
    {
        public USpkFuncFilePosition()
        {
        }
        public string FunctionName { get { return "fileposition"; } }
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
            // Only one or two arguments pass; the count then chooses between reading and setting.
            if (args.Count != 1 && args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires at 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }
            // The stream is taken from args[0] in one step, and a null or disposed stream stops
            // both the read and the set path.
            UStreamRef aFile = args[0].GetSv(paramStack).GetObject<UStreamRef>();
            if ((aFile == null)
                || (aFile.IsDisposed))
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a file stream", FunctionName);
                stack.ResetRetVar();
                return;
            }
            // The count, already limited to one or two, selects the branch: one argument reads,
            // two arguments set.
            switch (args.Count )
            {
                case 1:
                    {
                        // Reading the position needs no further argument; GetPosition()'s value is
                        // returned unchanged.
                        stack.SetRetVar(aFile.GetPosition());
                        break;
                    }
                case 2:
                    {
                        long alPosition;
                        // The new position is converted with ToInt64 before the call, so
                        // SetPosition always receives a long.
                        alPosition = args[1].GetSv(paramStack).ToInt64();
                        // The result is whatever SetPosition returns, not the new position read
                        // back.
                        stack.SetRetVar(aFile.SetPosition(alPosition));
                        break;
                    }
                default:
                    {
                        stack.ResetRetVar();
                        break;
                    }
            }
        }
    }
}
