/*
 * Runs LINQ-style queries from script code over an array. Process evaluates the first parameter as
 * the source; if it is not an array, the return variable is reset and nothing else runs. Concat is
 * handled before any clause parsing. The other query types read a clause from the second
 * parameter, which names a value variable or both key and value variables, plus an expression.
 * Each helper walks the source in GetHash order, binds the variables on the stack through
 * AddValues, evaluates the expression, and leaves its result in the stack's return variable.
 */
using System.Collections.Generic;
using Sputnik.LEngine;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LLinq {
    public class USpkLinq {
        public USpkLinq() {

        }

        public static void Process(SpkLinqType type, USpkComputableList Params, UStack paramStack, UStack stack) {
            var v = Params[0].GetSv(paramStack);
            if (v.Type != USvType.Array) {
                stack.ResetRetVar();
                return;
            }

            var vArray = v.GetArray();

            var f = Params[1];
            USpkComputable decl;
            USpkSvScope key;
            USpkSvScope value;

            // Concat joins the source array and every array after it, in order.
            if (type == SpkLinqType.Concat) {
                UAv arr = new UAv();
                for (int i = 0; i < Params.Count; i++) {
                    var vX = Params[i].GetSv(paramStack);
                    if (vX.Type == USvType.Array) {
                        arr.Append(vX.GetArray(), true);
                    }
                }
                stack.SetRetVar(arr);
                return;
            }

            key = null;

            // In the plain key/value form, the Key part is the value variable and the Value part
            // is the expression; key stays null, so only the element value is bound.
            if (f is USpkKeyValue) {
                var kv = f as USpkKeyValue;
                var k = kv.Key;
                if (!(k is USpkSvScope)) {
                    stack.ResetRetVar();
                    return;
                }
                value = k as USpkSvScope;
                decl = kv.Value;
            } else if (f is USpkLinqKeyValue) {
                var kv = f as USpkLinqKeyValue;
                var k = kv.Key;
                var val = kv.Value;
                if (!(k is USpkSvScope)) {
                    stack.ResetRetVar();
                    return;
                }
                if (!(val is USpkSvScope)) {
                    stack.ResetRetVar();
                    return;
                }
                key = k as USpkSvScope;
                value = val as USpkSvScope;
                decl = kv.Decl;
            } else {
                stack.ResetRetVar();
                return;
            }

            // A type not listed here leaves the return variable as it was.
            switch (type) {
                case SpkLinqType.Any:
                    Any(stack, vArray, key, value, decl);
                    break;
                case SpkLinqType.All:
                    All(stack, vArray, key, value, decl);
                    break;
                case SpkLinqType.Where:
                    Where(stack, vArray, key, value, decl);
                    break;
                case SpkLinqType.WhereNot:
                    WhereNot(stack, vArray, key, value, decl);
                    break;
                case SpkLinqType.First:
                    First(stack, vArray, key, value, decl);
                    break;
                case SpkLinqType.Last:
                    Last(stack, vArray, key, value, decl);
                    break;
                case SpkLinqType.SumDouble:
                    SumDouble(stack, vArray, key, value, decl);
                    break;
                case SpkLinqType.SumInt:
                    SumInt(stack, vArray, key, value, decl);
                    break;
                case SpkLinqType.SumUInt:
                    SumUInt(stack, vArray, key, value, decl);
                    break;
                case SpkLinqType.Obtain:
                    Obtain(stack, vArray, key, value, decl);
                    break;
            }
        }

        /// <summary>
        /// The key is wrapped as a new string value, and it is bound only when a key variable was
        /// named. The element value is always bound, so the expression sees the current pair on
        /// each step.
        /// </summary>
        private static void AddValues(KeyValuePair<string, USv> keyPair, USpkSvScope key, USpkSvScope value, UStack stack) {
            if (key != null) {
                UVariableTable.SetSvLocalRef(key.Name, new USv(keyPair.Key), stack);
            }
            UVariableTable.SetSvLocalRef(value.Name, keyPair.Value, stack);
        }

        /// <summary>
        /// Every element is evaluated, with no early exit, and the matches are compared with the
        /// element count. An empty array gives 0 == 0, which is true.
        /// </summary>
        private static void All(UStack stack, UAv arr, USpkSvScope key, USpkSvScope value, USpkComputable decl) {
            int cnt = 0;
            foreach (var pair in arr.GetHash()) {
                AddValues(pair, key, value, stack);
                var v = decl.GetSv(stack);
                if (v.IsTrue()) {
                    cnt++;
                }
            }
            stack.SetRetVar(cnt == arr.Count);
        }

        /// <summary>
        /// Stops at the first element whose expression is true. An empty array or no match gives
        /// false.
        /// </summary>
        private static void Any(UStack stack, UAv arr, USpkSvScope key, USpkSvScope value, USpkComputable decl) {
            foreach (var pair in arr.GetHash()) {
                AddValues(pair, key, value, stack);
                var v = decl.GetSv(stack);
                if (v.IsTrue()) {
                    stack.SetRetVar(true);
                    return;
                }
            }
            stack.SetRetVar(false);
        }

        /// <summary>
        /// Returns the matching element itself, not the expression's result. If nothing matches,
        /// the return variable is reset instead of being set.
        /// </summary>
        private static void First(UStack stack, UAv arr, USpkSvScope key, USpkSvScope value, USpkComputable decl) {
            foreach (var pair in arr.GetHash()) {
                AddValues(pair, key, value, stack);
                var v = decl.GetSv(stack);
                if (v.IsTrue()) {
                    stack.SetRetVar(pair.Value);
                    return;
                }
            }
            stack.ResetRetVar();
        }

        /// <summary>
        /// Every element is evaluated, and each match overwrites last, so the final match wins. A
        /// null last means there was no match.
        /// </summary>
        private static void Last(UStack stack, UAv arr, USpkSvScope key, USpkSvScope value, USpkComputable decl) {
            USv last = null;
            foreach (var pair in arr.GetHash()) {
                AddValues(pair, key, value, stack);
                var v = decl.GetSv(stack);
                if (v.IsTrue()) {
                    last = pair.Value;
                }
            }
            if (last != null) {
                stack.SetRetVar(last);
                return;
            }
            stack.ResetRetVar();
        }

        /// <summary>
        /// Matches are pushed into a new array, so the source array is not changed and its original
        /// keys are not carried over.
        /// </summary>
        private static void Where(UStack stack, UAv arr, USpkSvScope key, USpkSvScope value, USpkComputable decl) {
            UAv v2 = new UAv();
            foreach (var pair in arr.GetHash()) {
                AddValues(pair, key, value, stack);
                var v = decl.GetSv(stack);
                if (v.IsTrue()) {
                    v2.Push(pair.Value);
                }
            }
            stack.SetRetVar(v2);
        }

        /// <summary>
        /// Mirrors Where with the test inverted, keeping elements whose expression is not true.
        /// </summary>
        private static void WhereNot(UStack stack, UAv arr, USpkSvScope key, USpkSvScope value, USpkComputable decl) {
            UAv v2 = new UAv();
            foreach (var pair in arr.GetHash()) {
                AddValues(pair, key, value, stack);
                var v = decl.GetSv(stack);
                if (!v.IsTrue()) {
                    v2.Push(pair.Value);
                }
            }
            stack.SetRetVar(v2);
        }

        /// <summary>
        /// Adds up the expression's result for every element, not the elements themselves. For
        /// example, results 1.5 and 2 give 3.5.
        /// </summary>
        private static void SumDouble(UStack stack, UAv arr, USpkSvScope key, USpkSvScope value, USpkComputable decl) {
            double dVal = 0;
            foreach (var kePair in arr.GetHash()) {
                AddValues(kePair, key, value, stack);
                var v = decl.GetSv(stack);
                dVal += v.ToDouble();
            }
            stack.SetRetVar(dVal);

        }

        /// <summary>
        /// Each result is converted with ToInt64 before it is added, so results 2 and 3 give 5.
        /// </summary>
        private static void SumInt(UStack stack, UAv arr, USpkSvScope key, USpkSvScope value, USpkComputable decl) {
            long dVal = 0;
            foreach (var kePair in arr.GetHash()) {
                AddValues(kePair, key, value, stack);
                var v = decl.GetSv(stack);
                dVal += v.ToInt64();
            }
            stack.SetRetVar(dVal);
        }

        /// <summary>
        /// Each result is converted with ToUInt64 and added to an unsigned total that starts at 0.
        /// </summary>
        private static void SumUInt(UStack stack, UAv arr, USpkSvScope key, USpkSvScope value, USpkComputable decl) {
            ulong dVal = 0;
            foreach (var kePair in arr.GetHash()) {
                AddValues(kePair, key, value, stack);
                var v = decl.GetSv(stack);
                dVal += v.ToUInt64();
            }
            stack.SetRetVar(dVal);
        }

        /// <summary>
        /// Projects each element to its expression result and returns those results in a new array,
        /// in source order.
        /// </summary>
        private static void Obtain(UStack stack, UAv arr, USpkSvScope key, USpkSvScope value, USpkComputable decl) {
            UAv v2 = new UAv();
            foreach (var pair in arr.GetHash()) {
                AddValues(pair, key, value, stack);
                var v = decl.GetSv(stack);
                v2.Push(v);
            }
            stack.SetRetVar(v2);
        }
    }
}
