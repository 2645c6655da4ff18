/*
 * Implements threadcreate, which starts a named script thread from code and optional data. The
 * code is either a function object, binary-encoded computables or source text, which is parsed
 * here. The new UThread is stored in the engine's shared thread table under the lower-cased name
 * and then started. The other thread built-ins find it by that name. Each read or change of the
 * table is done while holding the table's monitor.
 */
using System;

using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LThreading;

namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LThreads {
    public class USpkFuncThreadCreate : IUFunction {
        public USpkFuncThreadCreate() { }

        public string FunctionName { get { return "threadcreate"; } }
        public bool IsFunction { get { return true; } }
        public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
        public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }
        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose() {
            if (IsFunctionDisposed) {
                return;
            }

            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            // Two or three arguments are accepted: name, code and optional data.
            if (args.Count != 2 && args.Count != 3) {
                stack.ResetRetVar();
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
                return;
            }

            // Names are lower-cased, so "Worker" and "worker" are one thread, matching the
            // lower-cased lookups of the other thread functions; the code argument is evaluated
            // even when the name turns out empty.
            string threadID = args[0].GetSv(paramStack).ToStringLc();
            USv data = args[1].GetSv(paramStack);
            if (string.IsNullOrEmpty(threadID)) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires a thread name", FunctionName);
                stack.ResetRetVar();
                return;
            }

            bool exists;
            lock (stack.Spk.Threads) {
                exists = stack.Spk.Threads.KeyExists(threadID);
            }
            // A name already in the table is an error, and no thread is created.
            if (exists) {
                stack.ResetRetVar();
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() there is already a thread called '%s'", FunctionName, threadID);
                return;
            }

            USpkComputableList cList = null;
            IUFunction func = null;
            // An object counts as code only if it is a function with IsFunction set; any other
            // object falls through to the text path and is parsed from its string form.
            if (data.Type == USvType.Object) {
                IUFunction dataFunc = data.GetObject<IUFunction>();
                if (dataFunc != null && dataFunc.IsFunction) {
                    func = dataFunc;
                }
            }

            if (func == null) {
                if (data.Type == USvType.Binary) {
                    // Binary data is decoded straight into computables, without the parser.
                    cList = USpkComputableList.FromBinaryEnc(data.ToBinary().Data);
                } else {
                    string errorMessage = "";
                    // Source text is parsed under the label (ThreadCreate); a failure returns
                    // before anything is stored or started.
                    UParserReturn<USpkDecls> parseRet = stack.Spk.Parser.Parse<USpkDecls>("(ThreadCreate)", data.ToString(), false, out errorMessage);
                    if (parseRet == null || errorMessage != null) {
                        stack.ResetRetVar();
                        stack.Spk.ThrowParseException("%s() failed to parse source:\n%s", FunctionName, errorMessage);
                        return;
                    }

                    cList = parseRet.ComputableList;
                }
            }
            // The third argument defaults to an empty value and goes to the thread in both forms.
            USv cData = args.Count > 2 ? args[2].GetSv(paramStack) : new USv();
            UThread thread;
            if (func != null) {
                // For a function object, cList becomes a one-item list holding a link to cData,
                // and the function and cData are passed to UThread as well.
                cList = new USpkComputableList();
                cList.Add(new USpkSvLink(cData));
                thread = new UThread(stack.Spk, threadID, cList, func, cData);
            } else {
                thread = new UThread(stack.Spk, threadID, cList, cData);
            }
            // The thread is stored in the table before Start, so it can already find itself by
            // name once it runs.
            // Running threads read the table (USpk.GetCurrentThread), so it is changed under its
            // monitor.
            lock (stack.Spk.Threads) {
                stack.Spk.Threads.Set(threadID, new USv(new UOv(thread)));
            }
            thread.Start();
            // The return value is true; later calls address the thread by name.
            stack.SetRetVar(true);
        }
    }
}
