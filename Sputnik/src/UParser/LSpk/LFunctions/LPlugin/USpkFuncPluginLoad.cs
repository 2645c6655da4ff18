/*
 * Exposes a script function named pluginload that loads plugin classes and returns an array of the
 * names it registered. A two-element array argument is read as a class name and a namespace and
 * resolved through the engine's plugin type lookup; any other argument is treated as a path to an
 * assembly file. Both routes end in the type-based LoadPlugin overload, which instantiates, skips
 * duplicate names, registers and constructs each plugin. Load failures are reported through the
 * stack handler, and the caller receives whichever names were collected.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;
using Sputnik.UParser.LSpk.UPlugins;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Sputnik.UParser.LSpk.LFunctions.LPlugin
{
    /// <summary>
    /// Load a plugin containing an abstract class
    /// </summary>
    public class USpkFuncPluginLoad : IUFunction
    {
        /// <summary>
        /// Load a plugin containing an abstract class
        /// </summary>
        public USpkFuncPluginLoad() { }

        public string FunctionName => "pluginload";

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

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // The empty array is installed first so that the returns after the namespace check,
            // type lookup or file check leave an empty array; argument errors replace it with
            // false.
            USv result = new USv();
            result.SetValueArray();
            UAv resultArray = result.GetArray();
            stack.SetRetVar(result);

            if (args.Count != 1)
            {
                stack.SetRetVar(false);
                stack.Handler.ThrowException(UError.FunctionWrongParamCount,
                    FunctionName + "() requires 1 param");
                return;
            }

            USv parameter1 = args[0].GetSv(paramStack);

            if (parameter1.Type == USvType.Array)
            {
                UAv arr = parameter1.GetArray();

                // Only a two-element array passes; one or three elements set false and report
                // FunctionWrongParamType.
                if (arr.Count != 2)
                {
                    stack.SetRetVar(false);
                    stack.Handler.ThrowException(UError.FunctionWrongParamType,
                        FunctionName + "() An array of two elements");
                    return;
                }

                // Elements are read by the keys "0" and "1", so a two-element array with other
                // keys fails at the null check.
                USv p1 = arr.Get("0");
                USv p2 = arr.Get("1");

                if (p1 == null || p2 == null)
                {
                    stack.SetRetVar(false);
                    stack.Handler.ThrowException(UError.FunctionWrongParamType,
                        FunctionName + "() An array with [0] and [1] elements");
                    return;
                }

                string className = p1.ToString().Trim();
                string ns = p2.ToString().Trim();

                // A namespace is handled once per engine: a repeat returns the empty array without
                // lookup, and the namespace is recorded before the class name is checked, so an
                // empty class name still marks it used.
                if (stack.Spk.PluginNamespaces.Contains(ns))
                    return;
                stack.Spk.PluginNamespaces.Add(ns);

                if (string.IsNullOrEmpty(className))
                    return;

                // A null type, or one not assignable to UPlugin, ends the call with the empty
                // array and no error.
                Type type = stack.Spk.GetPluginType(className);

                if (type == null)
                    return;

                if (!UTypeUtils.IsTypeAssignableFrom(type, typeof(UPlugin)))
                    return;

                var plugin = LoadPlugin(className, type, stack, FunctionName);

                if (plugin != null)
                    resultArray.Push(new USv(plugin.Name));
            }
            else
            {
                // The argument is evaluated again and converted to text, then resolved through
                // UEnvironment.FindFile; a result that is not a file returns the empty array
                // silently.
                string command = args[0].GetSv(paramStack).ToString();
                var exFile = UEnvironment.FindFile(command);

                if (!exFile.IsFile())
                {
                    return;
                }

                var plugins = LoadPlugin(exFile.GetAbsolutePath(), stack, FunctionName);

                foreach (var plugin in plugins)
                    resultArray.Push(new USv(plugin.Name));
            }
        }

        /// <summary>
        /// Reads the file into memory, loads an assembly from those bytes and runs the type-based
        /// overload on each type whose direct base class is UPlugin, so types deriving through an
        /// intermediate class are not picked up here. The name argument prefixes error messages. On
        /// a caught exception the error is reported and the list keeps the plugins registered
        /// before it.
        /// </summary>
        public static List<UPlugin> LoadPlugin(string command, UStack stack, string name)
        {
            List<UPlugin> plPlugins = new List<UPlugin>();
            try
            {
                var plugin = Assembly.Load(File.ReadAllBytes(command));
                var types = plugin.GetTypes();

                foreach (Type type in types.Where(
                    type => type.BaseType == typeof(UPlugin)))
                {
                    var plPlugin = LoadPlugin(command, type, stack, name);
                    if (plPlugin != null)
                        plPlugins.Add(plPlugin);
                }
            }
            catch (FileNotFoundException e)
            {
                stack.Handler.ThrowException(UError.Exception, name + "() " + command + " does not exist in the DLL folder, or is missing a dependency (" + e.Message + ").");
            }
            catch (BadImageFormatException e)
            {
                stack.Handler.ThrowException(UError.Exception, name + "() " + command + " does not valid assembly, or is missing a dependency (" + e.Message + ").");
            }
            catch (PathTooLongException e)
            {
                stack.Handler.ThrowException(UError.Exception, name + "() " + command + " class name is too long (" + e.Message + ").");
            }
            catch (FileLoadException e)
            {
                stack.Handler.ThrowException(UError.Exception, name + "() " + command + " or one of its dependencies could not be loaded (" + e.Message + ").");
            }
            catch (Exception e)
            {
                stack.Handler.ThrowException(UError.Exception, name + "() An unknown error occured (" + e.Message + ").");
            }

            return plPlugins;
        }
        /// <summary>
        /// Creates the instance through its parameterless constructor, returns null if the type is
        /// not a UPlugin or Plugins.Find already returns a plugin of that Name, and otherwise adds
        /// it before calling OnConstruct with the engine. Exceptions, including ones from the
        /// constructor or OnConstruct, are reported through the handler and yield null.
        /// </summary>
        public static UPlugin LoadPlugin(string command, Type type, UStack stack, string name)
        {
            try
            {
                var plugin = Activator.CreateInstance(type)
                    as UPlugin;

                if (plugin == null)
                    return null;

                if (stack.Spk.Plugins.Find(plugin.Name) != null)
                    return null;

                stack.Spk.Plugins.Add(plugin);
                plugin.OnConstruct(stack.Spk);
                return plugin;
            }
            catch (FileNotFoundException e)
            {
                stack.Handler.ThrowException(UError.Exception, name + "() " + command + " does not exist in the DLL folder, or is missing a dependency (" + e.Message + ").");
                return null;
            }
            catch (BadImageFormatException e)
            {
                stack.Handler.ThrowException(UError.Exception, name + "() " + command + " does not valid assembly, or is missing a dependency (" + e.Message + ").");
                return null;
            }
            catch (PathTooLongException e)
            {
                stack.Handler.ThrowException(UError.Exception, name + "() " + command + " class name is too long (" + e.Message + ").");
                return null;
            }
            catch (FileLoadException e)
            {
                stack.Handler.ThrowException(UError.Exception, name + "() " + command + " or one of its dependencies could not be loaded (" + e.Message + ").");
                return null;
            }
            catch (Exception e)
            {
                stack.Handler.ThrowException(UError.Exception, name + "() An unknown error occured (" + e.Message + ").");
                return null;
            }
        }
    }
}
