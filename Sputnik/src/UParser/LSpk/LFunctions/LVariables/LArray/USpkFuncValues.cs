/*
 * The values script function returns a new array built from the values of its first argument. It
 * uses the same flag bits as keys: 1 and 2 filter by whether a key is integer-like per IsDigit,
 * and 4 walks nested entries through GetHashRecursive. It converts each kept value to the USvType
 * named by the optional third argument and pushes it into the result in hash order. Keys only
 * decide which values are kept; the keys themselves do not appear in the result.
 */
#region

using System.Linq;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

#endregion


namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LArray
{
    public class USpkFuncValues : IUFunction
    {
        public USpkFuncValues()
        {
        }

        #region Public methods and operators

        public string FunctionName
        {
            get { return "values"; }
        }

        public bool IsFunction
        {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs
        {
            get { return new USpkFunctionArgs(); }
        }

        public UFunctionFlags FunctionFlags
        {
            get { return UFunctionFlags.None; }
        }

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
            {
                return;
            }

            IsFunctionDisposed = true;
        }


        /// <summary>
        /// Returns the default argument for the function at the specified index,
        /// or an empty USv if no default argument exists.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // 检查参数数量
            if (args.Count != 1 && args.Count != 2 && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1, 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var firstParam = args[0].GetSv(paramStack);
            // Flags: 1 keeps integer keys, 2 string keys, 4 opens nested arrays; with neither 1
            // nor 2 (as with one argument, the default 0) every key is kept.
            var flag = args.Count >= 2 ? args[1].GetSv(paramStack).ToInt32() : 0;
            // The third argument is narrowed to a byte and cast to USvType; with fewer than three
            // arguments the cast of 0 is used.
            var valType = (USvType)(args.Count < 3 ? 0 : args[2].GetSv(paramStack).ToByte());

            bool accepetIntegerKey = UEnumUtils.HasFlag(flag, 1);
            bool accepetStringKey = UEnumUtils.HasFlag(flag, 2);
            bool recursive = UEnumUtils.HasFlag(flag, 4);

            var svArr = firstParam.GetArray();
            // A non-array first argument returns here without setting a return value.
            if (firstParam.Type != USvType.Array)
            {
                return;
            }

            var result = new UAv();
            // The top-level hash is copied to a list with ToList before the loop, while the
            // recursive form is iterated as GetHashRecursive returns it.
            foreach (var kv in recursive ? svArr.GetHashRecursive() : svArr.GetHash().ToList())
            {
                bool isValidKey = false;
                bool isIntegerKey = UStringUtils.IsDigit(kv.Key);
                // Filtering is by key, not value. For example, with flag 2 and entries {0: "x",
                // name: "y"}, only "y" is kept, if IsDigit accepts "0".
                if (accepetIntegerKey || accepetStringKey)
                {
                    if ((accepetIntegerKey && isIntegerKey) || (accepetStringKey && !isIntegerKey))
                    {
                        isValidKey = true;
                    }
                }
                else
                {
                    isValidKey = true;
                }

                if (!isValidKey)
                {
                    continue;
                }

                // Here the stored value is used, not the key; each converting case below builds a
                // new USv from it.
                var v = kv.Value;
                switch (valType)
                {
                    case USvType.Null:
                        result.Push(new USv());
                        continue;
                    case USvType.Bool:
                        result.Push(new USv(v.ToBool()));
                        continue;
                    case USvType.Char:
                        result.Push(new USv(v.ToChar()));
                        continue;
                    case USvType.Int64:
                        result.Push(new USv(v.ToInt64()));
                        continue;
                    case USvType.UInt64:
                        result.Push(new USv(v.ToUInt64()));
                        continue;
                    case USvType.Float:
                        result.Push(new USv(v.ToFloat()));
                        continue;
                    case USvType.Double:
                        result.Push(new USv(v.ToDouble()));
                        continue;
                    case USvType.IntPtr:
                        result.Push(new USv(v.ToIntPtr()));
                        continue;
                    case USvType.UIntPtr:
                        result.Push(new USv(v.ToUIntPtr()));
                        continue;
                    case USvType.String:
                        result.Push(new USv(v.ToString()));
                        continue;
                    case USvType.Binary:
                        // An existing Binary value is copied before it is pushed; any other type
                        // is converted with ToBinary.
                        var binStr = v.Type == USvType.Binary
                            ? v.ToBinary()
                            .Copy()               // 已经是 Binary -> 先复制
                            : v.ToBinary();
                        result.Push(new USv(binStr));
                        continue;
                    case USvType.Array:
                        // The Array case pushes a new UAv built from a clone of the value's USv.
                        result.Push(new USv(new UAv(v.Clone())));
                        continue;
                    case USvType.Object:
                        result.Push(new USv(new UOv(v.ToObject())));
                        continue;
                }

                // A type matched by no case passes kv.Value itself to Push without conversion.
                result.Push(v);
            }

            stack.SetRetVar(result);
        }

        #endregion
    }
}
