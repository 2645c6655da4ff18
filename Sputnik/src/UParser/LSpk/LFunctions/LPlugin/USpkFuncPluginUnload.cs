/*
 * Unloads a plugin named by the single script argument, whose string form is trimmed before lookup
 * in the engine's plugin list. The lookup, the removal from that list and the plugin's OnDestruct
 * call all run while PluginsLock is held, and the plugin leaves the list before its teardown runs.
 * The call yields true on success, and false for an unknown name or a wrong argument count.
 */
using System;
using System.Collections.Generic;
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.UParser.LSpk.UPlugins;

namespace Sputnik.UParser.LSpk.LFunctions.LPlugin
{
	//////////////////////////////////////////////////
	/*
	  	Name: pluginunload
	 		Category: Plugin
	  		Desc: Unloads a plugin by name
	*/
	//////////////////////////////////////////////////
	public class USpkFuncPluginUnload : IUFunction
	{
		//////////////////////////////////////////////////
		public USpkFuncPluginUnload() { }
		//////////////////////////////////////////////////
		public string FunctionName
		{
			get { return ("pluginunload"); }
		}
		//////////////////////////////////////////////////
		public bool IsFunction { get { return true; } }
		//////////////////////////////////////////////////
		public USpkFunctionArgs FunctionArgs
		{
			get
			{
				// Declares no arguments; the count is checked in FunctionExecute instead.
				USpkFunctionArgs	args	= new USpkFunctionArgs
				(
					// Nil
				);
				return (args);
			}
		}
		//////////////////////////////////////////////////
		public UFunctionFlags	FunctionFlags
		{
			get
			{
				return (UFunctionFlags.None);
			}
		}
		//////////////////////////////////////////////////
		public bool	IsFunctionDisposed { get; set; }
		//////////////////////////////////////////////////
		public void FunctionDispose()
		{
			if (IsFunctionDisposed)
			{
				return;
			}

			// Only sets the flag, so a repeated call changes nothing.
			IsFunctionDisposed	= true;
		}
		//////////////////////////////////////////////////
		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			// Returns a new empty value for any index.
			USv sv = new USv();
			return (sv);
		}
		//////////////////////////////////////////////////
		public void	FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			// Check param count
			if (args.Count != 1)
			{
				// Any count other than one, including zero, is reported through the handler and
				// yields false.
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
				stack.SetRetVar(false);
				return;
			}

			// Get the plugin named
			string					name		= args[0].GetSv(paramStack).ToString().Trim();

			// Lock to avoid troubles
			lock (stack.Spk.Plugins.PluginsLock)
			{
				// Find the plugin
				UPlugin				plugin		= stack.Spk.Plugins.Find(name);
				// An unknown name yields false without raising an error, unlike a wrong count.
				if (plugin == null)
				{
					stack.SetRetVar(false);
					return;
				}

				// Remove
				stack.Spk.Plugins.Remove(plugin);

				// Unload
				plugin.OnDestruct(stack.Spk);

				// Success
				stack.SetRetVar(true);
			}
		}

	}
}
