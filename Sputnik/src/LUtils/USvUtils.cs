/*
 * Flattens a script value into a char array: a char becomes one element, a string becomes its
 * characters, and arrays and castable objects are walked recursively so nested values are
 * concatenated in enumeration order.
 */
using System.Collections.Generic;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LGenerics;

namespace Sputnik.LUtils
{
    public static class USvUtils
    {
        public static char[] ToChars(USv sv)
        {
            if (sv.Type == USvType.Char) { return new [] { sv.ToChar() }; }
            if (sv.Type == USvType.String) { return sv.ToString().ToCharArray(); }
            // Arrays and objects collect into this manager; any other type falls through and
            // returns its content with nothing added.
            var chars = new UArrayManager<char>();
            if (sv.Type == USvType.Array)
            {
                var arr = sv.GetArray().GetHash();
                foreach (var chv in arr)
                {
                    chars.AddRange(ToChars(chv.Value));
                }
            }
            if (sv.Type == USvType.Object)
            {
                var obj = sv.GetObject();
                var o = obj.Object();
                if (o == null) { return new char[0]; }
                if (o is LInterfaces.IUCastable cast)
                {
                    if (cast.IsCastable(UCastType.Array))
                    {
                        var arr = cast.CastTo(UCastType.Array).GetArray().GetHash();
                        foreach (var chv in arr)
                        {
                            chars.AddRange(ToChars(chv.Value));
                        }
                    }
                    // This check is separate from the array one, so an object castable both ways
                    // contributes its array chars and then its string chars.
                    if (cast.IsCastable(UCastType.String))
                    {
                        chars.AddRange(ToChars(cast.CastTo(UCastType.String)));
                    }
                }
            }
            return chars.Content;
        }
    }
}
