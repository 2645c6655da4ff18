/*
 * Three script functions that expose enum contents, and the set of registered enums, as arrays.
 * enumvalues and enumkeys each resolve one enum by its ToStringLc name in stack.Spk.EnumList and
 * raise an error if the name is unknown or the entry does not yield a USpkEnum. Otherwise they
 * build a fresh array in a single pass over the enum's Vars. enumlist walks the registered enums
 * instead and returns one small array per enum holding its name. It can be filtered by a regex
 * match object, which also publishes capture groups to the script.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;


namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LEnum
{
    public class USpkFuncEnumValues : IUFunction
    {
        public string FunctionName { get { return "enumvalues"; } }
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
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            string enumName = args[0].GetSv(paramStack).ToStringLc();

            // Unlike enumhaskey and the other boolean queries, an unknown name here raises an
            // error instead of producing an empty result, and the return variable is still reset
            // afterwards.
            if (!stack.Spk.EnumList.KeyExists(enumName))
            {
                stack.Handler.ThrowException(UError.Exception, "Enum '%s' does not exist", enumName);
                stack.ResetRetVar();
                return;
            }

            USpkEnum spkEmum = stack.Spk.EnumList.Get(enumName).GetObject<USpkEnum>();

            if (spkEmum == null)
            {
                stack.Handler.ThrowException(UError.Exception, "Enum '%s' is corrupted!", enumName);
                stack.ResetRetVar();
                return;
            }

            // The array lives inside a new USv switched to array mode, so the return value is a
            // script array. Entries are pushed in GetHash enumeration order, so position N in the
            // result matches the Nth entry, not any numeric enum value.
            USv iSv = new USv();
            iSv.SetValueArray();
            UAv iSvArr = iSv.GetArray();

            // Each stored value is passed through Clone() before it is pushed, whereas enumkeys
            // builds a new USv from each key string.
            foreach(KeyValuePair<string,USv> vars in spkEmum.Vars.GetHash())
                iSvArr.Push(vars.Value.Clone());

            stack.SetRetVar(iSv);
        }
    }

    /// <summary>
    /// Mirrors enumvalues but collects keys instead of values; the argument rules and error
    /// handling are the same.
    /// </summary>
    public class USpkFuncEnumKeys : IUFunction
    {
        public string FunctionName { get { return "enumkeys"; } }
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
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            string enumName = args[0].GetSv(paramStack).ToStringLc();

            if (!stack.Spk.EnumList.KeyExists(enumName))
            {
                stack.Handler.ThrowException(UError.Exception, "Enum '%s' does not exist", enumName);
                stack.ResetRetVar();
                return;
            }

            USpkEnum spkEmum = stack.Spk.EnumList.Get(enumName).GetObject<USpkEnum>();

            if (spkEmum == null)
            {
                stack.Handler.ThrowException(UError.Exception, "Enum '%s' is corrupted!", enumName);
                stack.ResetRetVar();
                return;
            }

            USv iSv = new USv();
            iSv.SetValueArray();
            UAv iSvArr = iSv.GetArray();

            // A new USv is made from each key string, so the result is an indexed array of names
            // in GetHash order. For example, an enum with keys a and b gives [a, b].
            foreach (KeyValuePair<string, USv> vars in spkEmum.Vars.GetHash())
                iSvArr.Push(new USv(vars.Key));

            stack.SetRetVar(iSv);
        }
    }

    public class USpkFuncEnumList : IUFunction
    {
        public string FunctionName { get { return "enumlist"; } }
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

        /// <summary>
        /// With no argument it lists every enum. With one argument that is, or evaluates to
        /// something holding, a USpkRegexMatch, it lists only enums whose names match. When neither
        /// form yields a matcher, rxM stays null and the unfiltered listing is used.
        /// </summary>
        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count != 0 && args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 0 or 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            UAv iSvArrFnd = new UAv();
            // The as-cast is tried first, so an argument that is itself a USpkRegexMatch node is
            // used without calling GetSv. Only when that cast fails is the argument evaluated and
            // its held object checked.
            USpkRegexMatch rxM = (args.Count >= 1? args[0] as USpkRegexMatch ??
                 args[0].GetSv(paramStack).GetObject<USpkRegexMatch>() : null);

            if (rxM != null)
            {
                // The matcher is bound to the current stack and recompiled before any matching is
                // done.
                rxM.Matcher.Stack = stack;
                rxM.Matcher.Recompile();

                UAv localCaptures = new UAv();

                // Entries that do not yield a USpkEnum are skipped by the null filter, both here
                // and in the unfiltered loop below.
                foreach (USpkEnum currSpkEnum in 
                    stack.Spk.EnumList.GetHash().Select(a => a.Value.GetObject<USpkEnum>())
                    .Where(c => c != null))
                {
                    // Captures are cleared and the script's capture variables wiped before every
                    // attempt. After the loop, the visible captures therefore come only from the
                    // final enum tested, and are empty unless that enum matched.
                    localCaptures.Clear(false);
                    stack.Spk.WipeRegexCaptures(paramStack);
                    if (rxM.Matcher.DoMatch(localCaptures, currSpkEnum.EName))
                    {
                        stack.Spk.PushRegexCaptures(localCaptures, paramStack);

                        // Each match adds a one-key array {Name: EName}, so the result is a list
                        // of such arrays rather than bare strings.
                        USv iSv = new USv();
                        iSv.SetValueArray();
                        UAv iSvArr = iSv.GetArray();
                        iSvArr.Set("Name", currSpkEnum.EName);
                        iSvArrFnd.Push(iSv);
                    }
                    
                }

                // Returning here means the unfiltered listing below never runs once a matcher was
                // given. If no enum matched, the returned array is simply empty.
                stack.SetRetVar(iSvArrFnd);
                return;
            }

            foreach (USpkEnum currSpkEnum in
                    stack.Spk.EnumList.GetHash().Select(a => a.Value.GetObject<USpkEnum>())
                    .Where(c => c != null))
            {
                USv iSv = new USv();
                iSv.SetValueArray();
                UAv iSvArr = iSv.GetArray();
                iSvArr.Set("Name", currSpkEnum.EName);
                iSvArrFnd.Push(iSv);
            }

            stack.SetRetVar(iSvArrFnd);
        }
    }
}
