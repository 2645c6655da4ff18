/*
 * Returns an array with one record per registered macro. Each record holds Name and, when it is
 * non-empty, Description. When a regex match object is given, only macros whose names match are
 * listed. The captures from each successful match are pushed into paramStack during the loop. With
 * no argument, or an argument that is not a match object, every macro is listed.
 */
namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LMacro {
    using System;
    using Sputnik.LEngine;
    using Sputnik.LEnums;
    using Sputnik.LInterfaces;
    using Sputnik.UParser.LSpk.LMacros;

    /// <summary>
    /// Class USpkFuncMacroList
    /// </summary>
    public class USpkFuncMacroList : IUFunction {

        public USpkFuncMacroList() {
        }

        public String FunctionName {
            get { return "macrolist" ; }
        }

        public bool IsFunction {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs {
            get { return new USpkFunctionArgs(); }
        }

        public UFunctionFlags FunctionFlags {
            get { return UFunctionFlags.None; }
        }
 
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
            if (args.Count != 0 && args.Count != 1) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 0 or 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }
            UAv res = new UAv();
            // The argument is first tested as a USpkRegexMatch node, as with a regex literal
            // written in the call. Only if that fails is it evaluated and unwrapped with
            // GetObject. Anything else leaves match null and falls through to the unfiltered list.
            USpkRegexMatch match = args.Count < 1 ? null : args[0] as USpkRegexMatch ?? args[0].GetSv(paramStack).GetObject<USpkRegexMatch>(); 
            if (match != null) {
                // The matcher gets the current stack and is recompiled before any DoMatch call, so
                // matching runs against this call's context.
                match.Matcher.Stack = stack;
                match.Matcher.Recompile();
                UAv opts = new UAv();
                foreach (USpkInternalMacro nfo in stack.Spk.Macros.All()) {
                    // opts is reused for every macro. Clearing it and wiping earlier captures
                    // before each attempt keeps captures from one name out of the next.
                    opts.Clear(false);
                    stack.Spk.WipeRegexCaptures(paramStack);
                    if (!match.Matcher.DoMatch(opts, nfo.Name)) {
                        continue;
                    }
                    // Captures are pushed only for names that matched, after the wipe above.
                    stack.Spk.PushRegexCaptures(opts, paramStack);
                    USv obj = new USv();
                    obj.SetValueArray();
                    UAv arr = obj.GetArray();
                    arr.Set("Name", nfo.Name);
                    // The Description key is left out when the description is null or empty, so
                    // callers must check whether the key exists.
                    if (!String.IsNullOrEmpty(nfo.Description)) {
                        arr.Set("Description", nfo.Description);
                    }
                    res.Push(obj);
                }
                stack.SetRetVar(res);
                return;
            }
            // Unfiltered path: the records are built in the same shape as in the filtered loop, in
            // the order Macros.All() yields them.
            foreach (USpkInternalMacro nfo in stack.Spk.Macros.All()) {
                USv obj = new USv();
                obj.SetValueArray();
                UAv arr = obj.GetArray();
                arr.Set("Name", nfo.Name);
                if (!String.IsNullOrEmpty(nfo.Description)) {
                    arr.Set("Description", nfo.Description);
                }
                res.Push(obj);
            }
            stack.SetRetVar(res);
        }
    }
}
