/*
 * Exposes a script function named pluginexists that takes one argument, converts it to lower-case
 * text and returns whether the engine's plugin collection contains that name. Apart from the
 * disposed flag the instance keeps no state.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using System;

namespace Sputnik.UParser.LSpk.LFunctions.LPlugin
{
    /// <summary>
    /// Check if a plugin is loaded
    /// </summary>
    public class USpkFuncPluginExists : IUFunction
    {
        /// <summary>
        /// Check if a plugin is loaded
        /// </summary>
        public USpkFuncPluginExists() { }
        public string FunctionName => "pluginexists";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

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

        public void FunctionExecute(USpkComputableList args,
            UStack paramStack, UStack stack)
        {
            // Any count other than one reports FunctionWrongParamCount and sets the return value
            // to false, so a wrong call reads the same as a missing plugin.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount,
                    "%s() requires 1 param",
                    FunctionName);
                stack.SetRetVar(false);
                return;
            }

            USv parameter1 = args[0].GetSv(paramStack);

            // The name is lower-cased before the lookup, so a script passing "Foo" or "FOO"
            // queries the same lower-case key.
            string name = parameter1.ToStringLc();

            stack.SetRetVar(stack.Spk.Plugins.Contains(name));
        }
    }
}
