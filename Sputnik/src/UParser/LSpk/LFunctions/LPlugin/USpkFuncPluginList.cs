/*
 * Exposes a script function named pluginlist that takes no arguments and returns an array of the
 * names of the plugins currently held in stack.Spk.Plugins. Apart from the disposed flag the
 * instance keeps no state.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LPlugin
{
    /// <summary>
    /// Get all plugins
    /// </summary>
    public class USpkFuncPluginList : IUFunction
    {
        /// <summary>
        /// Get all plugins
        /// </summary>
        public USpkFuncPluginList() { }
        public string FunctionName => "pluginlist";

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
            // Passing any argument reports FunctionWrongParamCount and returns false instead of an
            // array.
            if (args.Count != 0)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount,
                    "%s() requires 0 params",
                    FunctionName);
                stack.SetRetVar(false);
                return;
            }

            // A fresh value is installed as the return value and turned into an empty array; with
            // no plugins loaded the script gets that empty array.
            USv result = new USv();
            stack.SetRetVar(result);
            result.SetValueArray();

            UAv resultArray = result.GetArray();

            // PluginsLock is held for the whole enumeration so names are pushed, in collection
            // order, while other code taking the same lock cannot change the collection.
            lock (stack.Spk.Plugins.PluginsLock)
            foreach (var plugin in stack.Spk.Plugins.Plugins)
                resultArray.Push(new USv(plugin.Name));
        }
    }
}
