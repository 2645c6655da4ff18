using System;
using System.Collections.Generic;

namespace Sputnik.UDebugger
{
    /// <summary>
    /// A per-thread trace of the methods being run, for debug builds: code pushes its name on
    /// entry and pops with the token it got back on exit. Popping by token also drops entries
    /// left behind by an early return or an exception inside the method.
    /// </summary>
    public static class UDebugger
    {
        [ThreadStatic]
        private static List<string> _methods;

        private static List<string> Methods => _methods ??= new List<string>();

        /// <summary>
        /// Records that method was entered and returns the token to pass to PopMethod, which is
        /// the depth before the push.
        /// </summary>
        public static int PushMethod(string method)
        {
            int token = Methods.Count;
            Methods.Add(method ?? "");
            return token;
        }

        /// <summary>
        /// Ends the method that got token, and every method pushed after it.
        /// </summary>
        public static void PopMethod(int token)
        {
            List<string> methods = Methods;
            if (token < 0)
                token = 0;
            if (token < methods.Count)
                methods.RemoveRange(token, methods.Count - token);
        }
    }
}
