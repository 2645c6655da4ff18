using System;
using System.Collections.Generic;
using System.Globalization;
using Sputnik.LEngine;
using Sputnik.LEnums;

namespace Sputnik.LString
{
    public static partial class ULua
    {
        /// <summary>
        /// Argument and result stack of a Lua pattern call, laid out like the Lua stack: ArgVars
        /// slot 0 is left empty, the arguments follow from slot 1, and results are pushed on top.
        /// Errors do not throw out of the library functions; they set ErrorTriggered and
        /// LastError.
        /// </summary>
        public class ULuaState : IDisposable
        {
            public ULuaState()
            {
                ArgVars = new UAv();
                LastError = "";
            }

            /// <summary>
            /// The stack, keyed "0", "1", ...
            /// </summary>
            public UAv ArgVars { get; private set; }

            /// <summary>
            /// Script stack used to call a function given as a gsub replacement; may be null when
            /// none is needed.
            /// </summary>
            public UStack SpkStack { get; set; }

            public bool ErrorTriggered { get; private set; }

            public string LastError { get; private set; }

            public bool IsDisposed { get; private set; }

            /// <summary>
            /// Absolute slot of a stack index: positive indexes are slots already, negative ones
            /// count from the top (-1 is the last value pushed).
            /// </summary>
            public int Index2Addr(int idx)
            {
                return idx > 0 ? idx : ArgVars.Count + idx;
            }

            /// <summary>
            /// The value at a stack index, or null past the top.
            /// </summary>
            public USv GetArg(int idx)
            {
                var addr = Index2Addr(idx);
                if (addr <= 0 || addr >= ArgVars.Count)
                {
                    return null;
                }

                return ArgVars.Get(addr.ToString(CultureInfo.InvariantCulture));
            }

            public void Push(USv value)
            {
                ArgVars.Push(value ?? new USv(USvType.Null, null));
            }

            public void PushNull()
            {
                ArgVars.Push(new USv(USvType.Null, null));
            }

            /// <summary>
            /// Records an error message; the library functions then return no results.
            /// </summary>
            public void SetError(string message)
            {
                ErrorTriggered = true;
                LastError = message ?? "";
            }

            /// <summary>
            /// The argument at idx as a string; a missing or null argument is an error.
            /// </summary>
            internal string CheckString(int idx)
            {
                var value = GetArg(idx);
                if (value == null || value.Type == USvType.Null)
                {
                    throw new ULuaException("bad argument #" + idx.ToString(CultureInfo.InvariantCulture) + " (string expected, got no value)");
                }

                return value.ToString();
            }

            /// <summary>
            /// The argument at idx as an integer, or def when it is missing or null.
            /// </summary>
            internal int OptInt(int idx, int def)
            {
                var value = GetArg(idx);
                return value == null || value.Type == USvType.Null ? def : value.ToInt32();
            }

            /// <summary>
            /// The argument at idx as a bool, false when it is missing or null.
            /// </summary>
            internal bool OptBool(int idx)
            {
                var value = GetArg(idx);
                return value != null && value.Type != USvType.Null && value.ToBool();
            }

            /// <summary>
            /// Collects the top count results. With gather, every result is one iteration (of
            /// gmatch) and they are returned together as one list; with asKeypair that list is a
            /// hash where an iteration of two or more captures maps its first capture to its
            /// second (other iterations are appended).
            /// </summary>
            public ULuaRet ReturnArgs(int count, bool gather = false, bool asKeypair = false)
            {
                var values = new List<USv>(Math.Max(0, count));
                var first = ArgVars.Count - count;
                for (var addr = Math.Max(1, first); addr < ArgVars.Count; addr++)
                {
                    values.Add(ArgVars.Get(addr.ToString(CultureInfo.InvariantCulture)));
                }

                if (!gather)
                {
                    return new ULuaRet(values);
                }

                var all = new UAv();
                foreach (var value in values)
                {
                    if (asKeypair && value.Type == USvType.Array)
                    {
                        var pair = value.GetArray();
                        if (pair.Count >= 2)
                        {
                            all.Set(pair[0].ToString(), pair[1]);
                            continue;
                        }
                    }

                    all.Push(value);
                }

                return new ULuaRet(new List<USv> { new USv(all) });
            }

            /// <summary>
            /// Drops the stack without disposing the values on it: arguments may be the caller's
            /// own values and results are handed on through ULuaRet.
            /// </summary>
            public void Dispose()
            {
                if (IsDisposed)
                {
                    return;
                }

                IsDisposed = true;
                ArgVars.ClearNoDispose();
                ArgVars.Dispose();
            }
        }
    }
}
