/*
 * Implements threadlist, which returns an array of records, one per registered thread, each
 * holding the thread's name. With an optional regex argument, only threads whose names match are
 * listed, and each match's captures are pushed to the caller's stack. The thread table is copied
 * under its monitor first, so the listing runs on a snapshot.
 */
using System.Linq;

using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LThreading;

namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LThreads {
    public class USpkFuncThreadList : IUFunction {
        public USpkFuncThreadList() { }

        public string FunctionName { get { return "threadlist"; } }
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

        /// <summary>
        /// A copy of the thread table, taken under its monitor since running threads change it.
        /// </summary>
        private static System.Collections.Generic.KeyValuePair<string, USv>[] ThreadEntries(UStack stack) {
            lock (stack.Spk.Threads) {
                return stack.Spk.Threads.GetHash().ToArray();
            }
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            if (args.Count != 0 && args.Count != 1) {
                stack.ResetRetVar();
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 0 or 1 params", FunctionName);
                return;
            }

            UAv av = new UAv();

            // The filter may be a regex literal given directly as the computable, or a value
            // holding a regex match object; any other argument leaves match null and gives the
            // unfiltered list.
            USpkRegexMatch match = args.Count >= 1 ? args[0] as USpkRegexMatch ?? args[0].GetSv(paramStack).GetObject<USpkRegexMatch>() : null;
            if (match != null) {
                match.Matcher.Stack = stack;
                match.Matcher.Recompile();

                UAv caps = new UAv();
                // Entries whose value holds no UThread are skipped; threads created or killed
                // during the loop do not change this snapshot.
                foreach (UThread thread in ThreadEntries(stack).Select((c) => { return c.Value.GetObject<UThread>(); }).Where((c) => c != null)) {
                    caps.Clear(false);
                    // Captures are wiped before each attempt, so a failed match leaves none
                    // behind; after the loop, the last thread's captures remain only if that
                    // thread matched.
                    stack.Spk.WipeRegexCaptures(paramStack);
                    if (match.Matcher.DoMatch(caps, thread.Name)) {
                        stack.Spk.PushRegexCaptures(caps, paramStack);
                        USv item = new USv();
                        item.SetValueArray();
                        UAv vAv = item.GetArray();
                        // Each item has the single key Name, so two threads give [{Name: "a"},
                        // {Name: "b"}].
                        vAv.Set("Name", thread.Name);
                        av.Push(item);
                    }
                }

                stack.SetRetVar(av);
                return;
            }

            // Without a filter, every thread in the snapshot is listed in the same record shape.
            foreach (UThread thread in ThreadEntries(stack).Select((c) => { return c.Value.GetObject<UThread>(); }).Where((c) => c != null)) {
                USv item = new USv();
                item.SetValueArray();
                UAv vAv = item.GetArray();
                vAv.Set("Name", thread.Name);
                av.Push(item);
            }

            stack.SetRetVar(av);
        }
    }
}
