using System;
using System.Collections.Generic;
using Sputnik.LEngine;
using Sputnik.LEnums;

namespace Sputnik.LString
{
    public static partial class ULua
    {
        /// <summary>
        /// Result of a Lua pattern call: the values it returned, or an error message.
        /// </summary>
        public class ULuaRet : IDisposable
        {
            /// <summary>
            /// A result holding one string (as gsub returns).
            /// </summary>
            public ULuaRet(string value) : this(value, false)
            {
            }

            /// <summary>
            /// An error result when isError is set, otherwise a result holding one string.
            /// </summary>
            public ULuaRet(string text, bool isError)
            {
                Values = new List<USv>();
                if (isError)
                {
                    IsError = true;
                    Error = text ?? "";
                }
                else
                {
                    Error = "";
                    Values.Add(new USv(text ?? ""));
                }
            }

            /// <summary>
            /// A result holding the given values.
            /// </summary>
            public ULuaRet(List<USv> values)
            {
                Values = values ?? new List<USv>();
                Error = "";
            }

            public bool IsError { get; }

            public string Error { get; }

            public List<USv> Values { get; private set; }

            /// <summary>
            /// Number of replacements made by gsub.
            /// </summary>
            public int GSubCount { get; set; }

            /// <summary>
            /// The result as one script value: null for an error or no values, the value itself
            /// when there is one, and a list of them otherwise (as find's start and end).
            /// </summary>
            public USv ToSv()
            {
                if (IsError || Values == null || Values.Count == 0)
                {
                    return new USv(USvType.Null, null);
                }

                if (Values.Count == 1)
                {
                    return Values[0] ?? new USv(USvType.Null, null);
                }

                var list = new UAv();
                foreach (var value in Values)
                {
                    list.Push(value ?? new USv(USvType.Null, null));
                }

                return new USv(list);
            }

            /// <summary>
            /// Forgets the values; they are not disposed, since ToSv hands them to the script.
            /// </summary>
            public void Dispose()
            {
                Values?.Clear();
                Values = null;
            }
        }
    }
}
