/*
 * Implements walk(array, [flags,] callback). It runs a callback once for each element and writes
 * the callback's return value back into that element's value, or uses it as the element's new key
 * when ByKey is set. FunctionExecute turns the last argument into one of three callable forms: a
 * USpkCall node, an IUFunction, or a USpkComputableList made from binary data, parsed source text
 * or the argument expression itself. WalkInternal then loops over the elements on a separate
 * stack. The result is true, or the changed clone when the Clone flag is set.
 */
using System;
using System.Linq;
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LUtils;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LArray
{
    public class USpkFuncWalk : IUFunction
    {
        public USpkFuncWalk() { }

        public string FunctionName { get { return "walk"; } }
        public bool IsFunction { get { return true; } }
        public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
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
            if (args.Count != 2 && args.Count != 3)
            {
                stack.ResetRetVar();
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
                return;
            }

            var srcArray = args[0].GetSv(paramStack);
            // A non-array first argument clears the return value without raising an error.
            if (srcArray.Type != USvType.Array)
            {
                stack.ResetRetVar();
                return;
            }

            var array = srcArray.GetArray();
            // Flags come from the second argument only in the three-argument form. With two
            // arguments, the value 1 is cast to UWalkFlags.
            var flags = (UWalkFlags)(args.Count == 3 ? args[1].GetSv(paramStack).ToInt32() : 1);
            // The callback is always the last argument.
            var obCode = args.Count == 3 ? args[2] : args[1];

            USpkCall call;
            // A call node is not evaluated here. WalkInternal executes it afresh for each element.
            if (obCode is USpkCall)
            {
                call = obCode as USpkCall;
                var ret1 = WalkInternal(array, flags, call, stack);
                stack.SetRetVar(ret1);
                return;
            }

            // Every other form is evaluated once here and then checked for a stored IUFunction
            // object.
            var funcData = obCode.GetSv(paramStack);
            var function = funcData.GetObject<IUFunction>();

            if (function == null)
            {
                if (funcData.Type == USvType.Binary)
                {
                    // Binary data is decoded into a computable list with FromBinaryEnc.
                    var cl = USpkComputableList.FromBinaryEnc(funcData.ToBinary().Data);
                    var ret2 = WalkInternal(array, flags, cl, stack);
                    stack.SetRetVar(ret2);
                }
                else if (funcData.Type == USvType.String)
                {
                    // Text is parsed as source under the name "(Walk)". A null result or any error
                    // text raises a parse exception and clears the return value before any element
                    // is visited.
                    var check = stack.Spk.Parser.Parse<USpkDecls>("(Walk)", funcData.ToString(), false, out string errorStr);
                    if (check == null || errorStr != null)
                    {
                        stack.ResetRetVar();
                        stack.Spk.ThrowParseException("%s() failed to parse source:\n%s", FunctionName, errorStr);
                        return;
                    }
                    var ret3 = WalkInternal(array, flags, check.ComputableList, stack);
                    stack.SetRetVar(ret3);
                }
                else
                {
                    // Any other value wraps the argument expression itself in a new list, which is
                    // re-executed for each element and disposed after the walk.
                    using (var cl = new USpkComputableList(obCode))
                    {
                        var ret4 = WalkInternal(array, flags, cl, stack);
                        stack.SetRetVar(ret4);
                    }
                }
            }
            else
            {
                var ret5 = WalkInternal(array, flags, function, stack);
                stack.SetRetVar(ret5);
            }
        }

        /// <summary>
        /// Accepts an IUFunction, a USpkCall or a USpkComputableList; with any other object the
        /// callback does nothing and the empty return value is written back. A script exception
        /// raised by the callback ends the walk there and goes to walk's caller (stack).
        /// </summary>
        static USv WalkInternal(UAv array, UWalkFlags flags, object obj, UStack stack)
        {
            var spk = stack.Spk;
            var isFunction = (obj is IUFunction);
            var function = isFunction ? obj as IUFunction : null;

            var isCall = (obj is USpkCall);
            var call = isCall ? obj as USpkCall : null;

            var isCl = (obj is USpkComputableList);
            var cl = isCl ? obj as USpkComputableList : null;

            // The flags are read once, before the loop. ByKey decides whether the result replaces
            // the key or the value; NoKey and NoValue suppress the matching local and callback
            // argument.
            var clone = flags.HasFlag(UWalkFlags.Clone);
            var byKey = flags.HasFlag(UWalkFlags.ByKey);
            var noKey = flags.HasFlag(UWalkFlags.NoKey);
            var noValue = flags.HasFlag(UWalkFlags.NoValue);
            var recursive = flags.HasFlag(UWalkFlags.Recursive);

            // With Clone set, array now refers to array.Clone(). All writes below go to that
            // clone, and the clone is what is returned at the end.
            if (clone)
                array = array.Clone();

            // One stack serves every callback. Its return value and its key and value locals are
            // cleared for each element, and the stack is disposed after the loop.
            using (var st = spk.NewStack())
            {
                // Without Recursive, the hash is copied with ToList, so the Delete and Set calls
                // made for ByKey do not change the sequence being looped over.
                var nodes = recursive ?
                    array.GetHashRecursive() :
                    array.GetHash().ToList();

                foreach (var item in nodes)
                {
                    // The return value is cleared first, so a callback that returns nothing yields
                    // an empty value rather than the previous element's result.
                    st.ResetRetVar();

                    // key is a new string USv. value is the element's own USv object, bound by
                    // reference, so a callback that changes it changes the element.
                    var key = !noKey ? new USv(item.Key) : null;
                    var value = !noValue ? item.Value : null;

                    // The callback body can read these as locals named key and value.
                    if (!noKey)
                        UVariableTable.SetSvLocalRef("key", key, st);

                    if (!noValue)
                        UVariableTable.SetSvLocalRef("value", value, st);

                    if (isFunction)
                    {
                        using (var args = new USpkComputableList())
                        {
                            // Arguments are passed positionally as key, then value. With NoKey
                            // set, the value becomes the only argument.
                            if (!noKey)
                                args.Add(new USpkSvLink(key));

                            if (!noValue)
                                args.Add(new USpkSvLink(value));

                            // st is passed as both the parameter stack and the result stack, so
                            // the function's return value is what GetRetVar reads below.
                            spk.CallFunction(function, args, st, st);
                        }
                    }
                    else if (isCall)
                        call.Execute(st, st);
                    else if (isCl)
                        spk.Execute(st, cl);

                    // This check runs before the locals are deleted. TakeException moves the
                    // exception to walk's caller, and the empty USv becomes walk's return value.
                    // Elements already visited keep their new values.
                    if (st.Handler.ExceptionTriggered)
                    {
                        stack.TakeException(st);
                        return new USv();
                    }

                    // The result is read before the locals are removed and before the next element
                    // resets it.
                    var retVar = st.GetRetVar();

                    if (!noKey)
                        UVariableTable.DelSvLocal("key", st);

                    if (!noValue)
                        UVariableTable.DelSvLocal("value", st);

                    // Update existing map to the retVar.
                    if (byKey)
                    {
                        // The element is removed without reindexing and is set again under the
                        // result's string form. For example, a result of "b" for key "a" moves
                        // that value to key "b".
                        array.Delete(item.Key, false);
                        array.Set(retVar.ToString(), value);
                    }
                    else
                    {
                        // Without ByKey, SetValueSv writes the result into the element's existing
                        // USv in place.
                        item.Value.SetValueSv(retVar);
                    }

                    // The result is cleared again, so nothing from this element carries into the
                    // next iteration.
                    st.ResetRetVar();
                }
            }

            // Without Clone the caller's array was changed in place, so only true is returned.
            if (!clone)
                return new USv(true);

            return new USv(array);
        }
    }
}
