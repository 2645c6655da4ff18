/*
 * Carries the control state of one UStack: whether an error is pending, with its message, code and
 * script exception object, plus the break/continue count, target labels and flag. ThrowException
 * throws no .NET exception; it records the error and, when no object is given, builds a script
 * "exception" instance from the message and code. Warning formats a message with the current
 * token's file, line, column and text and writes it to the script console. Reset clears the
 * exception and flow fields together, and Dispose only calls Reset.
 */
#region

using Sputnik.BSNParser.Parser;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LString;
using Sputnik.LUtils;
using Sputnik.UParser.LSpk;

#endregion

namespace Sputnik.LEngine
{
    public class UStackHandler : IUDisposable
    {
        /// <summary>
        /// Owning stack; its Spk supplies the current token, the console and class creation, so
        /// Warning and ThrowException need SetSpk to have been called.
        /// </summary>
        public UStack Stack;
        public bool ExceptionTriggered;
        public string ExceptionMsg;
        public UError ExceptionCode;
        public USv ExceptionObject;
        public int Breaks;
        public string ContinueTo;
        public string BreakTo;
        public UStackFlag Flag;
        public string LockThread;

        public UStackHandler(UStack stack)
        {
            Stack = stack;
            ExceptionTriggered = false;
            ExceptionMsg = "";
            ExceptionCode = UError.None;
            ExceptionObject = null;
            Flag = UStackFlag.None;
            Breaks = 0;
            LockThread = "";
            ContinueTo = "";
            BreakTo = "";
            IsDisposed = false;
        }

        public bool IsDisposed { get; set; }

        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }

            IsDisposed = true;
            Reset();
        }

        public void Reset()
        {
            ExceptionTriggered = false;
            ExceptionMsg = "";
            ExceptionCode = UError.None;
            ExceptionObject = null;
            ResetBreak();
            ResetContinue();
        }

        /// <summary>
        /// ResetBreak and ResetContinue both zero Breaks and Flag; they differ only in which target
        /// label they clear.
        /// </summary>
        public void ResetBreak()
        {
            Breaks = 0;
            BreakTo = "";
            Flag = UStackFlag.None;
        }

        public void ResetContinue()
        {
            Breaks = 0;
            ContinueTo = "";
            Flag = UStackFlag.None;
        }

        /// <summary>
        /// Builds, for example, "Warning!, msg", a newline, then "Line: '3', Column: '7'" when the
        /// token has no file name or text.
        /// </summary>
        public void Warning(string format, params object[] args)
        {
            string message = UStringUtils.Sprintf(format, args);
            IToken token = Stack.Spk.CurrentToken;
            using (UStringBuilder sb = new UStringBuilder())
            {
                sb.Append("Warning!");
                if (!string.IsNullOrEmpty(message))
                {
                    sb.Append(", ");
                    sb.Append(message);
                }

                sb.AppendLine();

                if (token != null)
                {
                    if (!string.IsNullOrEmpty(token.Position.FileName))
                    {
                        sb.Append("Where: '" + token.Position.FileName + "', ");
                    }

                    sb.Append("Line: '" + token.Position.Line + "', ");
                    sb.Append("Column: '" + token.Position.Column + "', ");
                    if (!string.IsNullOrEmpty(token.Position.LineText))
                    {
                        sb.AppendLine("Text: '" + token.Position.LineText.Trim() + "', ");
                    }
                }

                string r = sb.ToString();
                // Strips the separator left by the last Append.
                if (r.EndsWith(", "))
                {
                    r = r.Substring(0, r.Length - 2);
                }

                Stack.Spk.Console.WriteLine(r);
            }
        }

        public void ThrowException(UError errorCode, string format, params object[] args)
        {
            ThrowException(null, errorCode, format, args);
        }

        public void ThrowException(USv exceptionObject, UError errorCode, string format, params object[] args)
        {
            ExceptionTriggered = true;
            ExceptionCode = errorCode;
            ExceptionMsg = UStringUtils.Sprintf(format, args);
            // A given object is stored as it is; only null triggers building a script exception
            // instance.
            if (exceptionObject == null)
            {
                // Constructor arguments are the formatted message, then the error code as a long,
                // in that order.
                USpkComputableList list = new USpkComputableList(
                    new USpkSvLink(new USv(ExceptionMsg)),
                    new USpkSvLink(new USv((long) errorCode))
                );
                // Building the instance runs the class's script code, which moves the current
                // token; it is put back so warnings and lineinfo() still name the failing line.
                var token = Stack.Spk.CurrentToken;
                IUClass exception = Stack.Spk.NewClass("exception", Stack, list, true);
                Stack.Spk.CurrentToken = token;
                list.Dispose();
                // ExceptionTriggered is already true here, so the call leaves an error pending
                // with a null ExceptionObject after raising the core exception.
                if (exception == null)
                {
                    Stack.Spk.ThrowCoreException("Could not find internal class 'Exception'! " +
                                                 "(An unusually serious error to be sure)");
                    return;
                }

                ExceptionObject = new USv(new UOv(exception));
            }
            else
            {
                ExceptionObject = exceptionObject;
            }
        }

        /// <summary>
        /// Clears only the exception fields, leaving break/continue state, unlike Reset.
        /// </summary>
        public void ResetException()
        {
            ExceptionTriggered = false;
            ExceptionMsg = "";
            ExceptionCode = UError.None;
            ExceptionObject = null;
        }
    }
}
