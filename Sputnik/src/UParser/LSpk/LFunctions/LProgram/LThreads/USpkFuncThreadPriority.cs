/*
 * Implements threadpriority(name[, priority]), which reads or changes the priority of a named
 * script thread. The thread is fetched from stack.Spk.Threads under a lock on that collection.
 * With one argument, the result of GetPriority is returned. With two arguments, the priority text
 * is passed to SetPriority and whatever it returns is returned.
 */
using System;
using System.Linq;

using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LThreading;


namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LThreads
{
    public class USpkFuncThreadPriority : IUFunction
    {
        public string FunctionName { get { return "threadpriority"; } }
        public bool IsFunction { get { return true; } }
        public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
        public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }

        #region Disposable Destructors

        public bool IsFunctionDisposed { get; set; }
        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
                return;

            IsFunctionDisposed = true;
        }

        #endregion

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            USv retVal = new USv();

            return retVal;
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Here the return variable is reset before the error is raised, the reverse of the
            // order used by the enum functions.
            if (args.Count != 1 && args.Count != 2)
            {
                stack.ResetRetVar();
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
                return;
            }

            string threadName = args[0].GetSv(paramStack).ToStringLc();

            UThread uThread;
            // Only the lookup is done under the lock; the priority call runs after the lock is
            // released.
            lock (stack.Spk.Threads) {
                uThread = stack.Spk.Threads.Get(threadName).GetObject<UThread>();
            }

            // A missing thread, or an entry that does not yield a UThread, is reported with the
            // FunctionWrongParamCount error code and a message naming the thread.
            if(uThread == null)
            {
                stack.ResetRetVar();
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() there is no thread named '%s'", FunctionName, threadName);
                return;
            }

            switch (args.Count)
            {
                case 1:
                    {
                        stack.SetRetVar(uThread.GetPriority());
                        return;
                    }
                case 2:
                    {
                        // The priority is read with ToString, not the ToStringLc used for the
                        // thread name, and interpreting the text is left to SetPriority.
                        string priorityStr = args[1].GetSv(paramStack).ToString();
                        stack.SetRetVar(uThread.SetPriority(priorityStr));
                        return;
                    }
            }
        }
    }
}
