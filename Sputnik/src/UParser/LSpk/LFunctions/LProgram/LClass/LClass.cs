/*
 * Script-callable built-ins for class objects, each one an IUFunction whose FunctionExecute does
 * all the work. It checks the argument count, then resolves its target from the arguments: an
 * object, or the caller's "@this" local when the object is left out, or a lowercased class name
 * looked up in the interpreter's registry stack.Spk.ClassList. On bad input it raises an error
 * through stack.Handler and clears the return slot; otherwise it stores a result with SetRetVar.
 * setclassstack, getclassstack, newclassfromarray and convertclass move an object's locals array
 * (its fields plus an "@this" entry) to and from plain arrays. newclass, newclassfromarray and
 * convertclass build instances through stack.Spk.NewClass, and the rest query or delete registry
 * entries or a class's functions.
 */
using System;
using Sputnik;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LClass
{
	/// <summary>
	/// setclassstack([obj,] array) replaces an object's whole locals table with a copy of the
	/// array, and returns true.
	/// </summary>
	public class USpkFuncSetClassStack : IUFunction
	{
		public USpkFuncSetClassStack()
		{
		}

		/// <summary>
		/// Script code calls the function by this lowercase name.
		/// </summary>
		public string FunctionName { get { return "setclassstack"; } }
		public bool IsFunction { get { return true; } }

		/// <summary>
		/// FunctionArgs is an empty list and FunctionGetDefaultArg always returns an empty value,
		/// so FunctionExecute checks argument counts by hand.
		/// </summary>
		public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
		public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }

		public bool IsFunctionDisposed { get; set; }
		/// <summary>
		/// Only sets the flag; the guard makes a second call do nothing, and every class here
		/// repeats this pattern.
		/// </summary>
		public void FunctionDispose()
		{
			if (IsFunctionDisposed) { return; }
			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			// One argument is the array, applied to the caller's "@this"; two arguments are the
			// object, then the array.
			if (args.Count != 1 && args.Count != 2)
			{
				// Clearing the return slot and leaving here keeps any partial result from being
				// stored; every error path in this file does the same.
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			UAv stackHash;
			IUClass obj = null;
			switch (args.Count)
			{
				case 1:
					// This reads the caller's "@this" local, so the short form only finds a class
					// when called where "@this" holds a class object; otherwise the check below
					// reports "could not find a class".
					obj = UVariableTable.GetSvLocal("@this", paramStack).GetObject<IUClass>();
					USv svObj = args[0].GetSv(paramStack);
					// A non-array second value is not an error: it becomes an empty array, which
					// leaves the object with only its "@this" entry.
					stackHash = (svObj.Type == USvType.Array ? svObj.GetArray() : new UAv());
					break;

				case 2:
					obj = args[0].GetSv(paramStack).GetObject<IUClass>();
					USv svObj2 = args[1].GetSv(paramStack);
					stackHash = (svObj2.Type == USvType.Array ? svObj2.GetArray() : new UAv());
					break;

				// Cannot be reached after the count check; it exists so stackHash is definitely
				// assigned before use.
				default:
					stackHash = new UAv();
					break;
			}
			if (obj == null || !obj.IsClass())
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() could not find a class", FunctionName);
				stack.ResetRetVar();
				return;
			}

			// copy array keys and make them all lowercase (for consistency with spk variables)
			UAv val = new UAv();
			// Keys are lowercased, so "Size" and "size" in the input merge into one "size" entry,
			// and the one met later in iteration wins; each value is cloned before it is stored.
			foreach (var sv in stackHash.GetHash())
			{
				val.Set(sv.Key.ToLower(), sv.Value.Clone());
			}
			// This is written after the copy, so an "@this" key in the input array is always
			// overwritten with the object itself.
			val.Set("@this", new USv(new UOv(obj)));
			// The whole table is replaced, not merged: fields missing from the array are gone
			// afterwards.
			obj.SetLocals(val);            
			stack.SetRetVar(true);
		}
	}

	public class USpkFuncGetClassStack : IUFunction
	{
		public USpkFuncGetClassStack()
		{
		}

		public string FunctionName { get { return "getclassstack"; } }
		public bool IsFunction { get { return true; } }

		public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
		public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }

		public bool IsFunctionDisposed { get; set; }
		public void FunctionDispose()
		{
			if (IsFunctionDisposed) { return; }
			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			if (args.Count != 0 && args.Count != 1)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 0 or 1 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			IUClass obj = null;
			
			switch (args.Count)
			{
				case 0:
					obj = UVariableTable.GetSvLocal("@this", paramStack).GetObject<IUClass>();
					break;

				case 1:
					obj = args[0].GetSv(paramStack).GetObject<IUClass>();
					break;
			}

			if (obj == null || !obj.IsClass())
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() could not find a class", FunctionName);
				stack.ResetRetVar();
				return;
			}

			// GetLocals goes straight to the return slot, with no copy made in this method.
			stack.SetRetVar(obj.GetLocals());
		}
	}

	/// <summary>
	/// newclassfromarray(className, fields, ctorArgs...) constructs an instance, then overlays the
	/// fields array onto its locals.
	/// </summary>
	public class USpkFuncNewClassFromArray : IUFunction
	{
		public USpkFuncNewClassFromArray()
		{
		}

		public string FunctionName { get { return "newclassfromarray"; } }
		public bool IsFunction { get { return true; } }

		public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
		public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }

		public bool IsFunctionDisposed { get; set; }
		public void FunctionDispose()
		{
			if (IsFunctionDisposed) { return; }
			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			if (args.Count < 2)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires at least 2 params", FunctionName);
				stack.ResetRetVar();
				return;
			}
			
			// class var param
			string className = args[0].GetSv(paramStack).ToStringLc();

			// stack var param
			USv oStack = args[1].GetSv(paramStack);
			// A fields value that is not an array becomes an empty one, so the call then acts like
			// newclass with the same constructor arguments.
			UAv stackHash = (oStack.Type == USvType.Array ? oStack.GetArray() : new UAv());

			// actual creation

			// transfer extra constructor args to new call list
			USpkComputableList ctorArgs = new USpkComputableList();
			// Starts at 2, so only the arguments after the field array reach the constructor.
			for (int i = 2; i < args.Count; i++)
			{
				// These are the caller's own computable arguments, evaluated later by the
				// constructor call rather than here.
				ctorArgs.Add(args[i]);
			}
			// The constructor runs before the fields are copied, so array values win. Example:
			// newclassfromarray("point", {"x"=>5}, 1, 2) passes (1, 2) to the constructor and then
			// sets x to 5, whatever the constructor stored there.
			IUClass obj = stack.Spk.NewClass(className, stack, ctorArgs, true);
			// The temporary list is disposed as soon as construction returns.
			ctorArgs.Dispose();

			if (obj == null)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() failed to create new class", FunctionName);
				stack.ResetRetVar();
				return;
			}

			// Unlike setclassstack, keys keep their case and are merged into the existing locals,
			// and locals absent from the array stay as the constructor left them.
			UAv val = obj.GetLocals();
			foreach (var sv in stackHash.GetHash())
			{
				// Skipping "@this" keeps the new object's self reference; the test is
				// case-sensitive, so only the exact key "@this" is skipped.
				if (sv.Key == "@this") { continue; }
				val.Set(sv.Key, sv.Value.Clone());
			}

			stack.SetRetVar(new USv(new UOv(obj)));
		}
	}

	/// <summary>
	/// newclass(className, ctorArgs...) looks up the class by lowercased name and forwards every
	/// later argument to the constructor.
	/// </summary>
	public class USpkFuncNewClass : IUFunction
	{
		public USpkFuncNewClass()
		{
		}

		public string FunctionName { get { return "newclass"; } }
		public bool IsFunction { get { return true; } }

		public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
		public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }

		public bool IsFunctionDisposed { get; set; }
		public void FunctionDispose()
		{
			if (IsFunctionDisposed) { return; }
			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			if (args.Count < 1)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires at least 1 param", FunctionName);
				stack.ResetRetVar();
				return;
			}

			// class var param
			string className = args[0].GetSv(paramStack).ToStringLc();

			// actual creation

			// transfer extra constructor args to new call list
			USpkComputableList ctorArgs = new USpkComputableList();
			for (int i = 1; i < args.Count; i++)
			{
				ctorArgs.Add(args[i]);
			}
			IUClass obj = stack.Spk.NewClass(className, stack, ctorArgs, true);
			ctorArgs.Dispose();

			if (obj == null)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() failed to create new class", FunctionName);
				stack.ResetRetVar();
				return;
			}

			// The new instance goes back to the script wrapped as an object value.
			stack.SetRetVar(new USv(new UOv((object)obj)));
		}
	}

	/// <summary>
	/// convertclass(obj, className[, wakeup]) builds a fresh instance of another class, copies the
	/// old object's locals into it, and can call its __wakeup.
	/// </summary>
	public class USpkFuncConvertClass : IUFunction
	{
		public USpkFuncConvertClass()
		{
		}

		public string FunctionName { get { return "convertclass"; } }
		public bool IsFunction { get { return true; } }

		public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
		public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }

		public bool IsFunctionDisposed { get; set; }
		public void FunctionDispose()
		{
			if (IsFunctionDisposed) { return; }
			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			if (args.Count != 2 && args.Count != 3)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
				stack.ResetRetVar();
				return;
			}
			
			// from param
			IUClass oldObj = args[0].GetSv(paramStack).GetObject<IUClass>();
			
			// class to convert to
			string newClass = args[1].GetSv(paramStack).ToStringLc();
			
			// attempt to wake up new class or not
			bool wakeup = (args.Count >= 3 && args[2].GetSv(paramStack).ToBool());

			// All three arguments have already been evaluated when this check runs, even if the
			// first one is not a class.
			if (oldObj == null || !oldObj.IsClass())
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() expects a class variable", FunctionName);
				stack.ResetRetVar();
				return;
			}

			// Checking the registry first gives a specific "does not exist" error before NewClass
			// is tried.
			if (!stack.Spk.ClassList.KeyExists(newClass))
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() class '%s' does not exist", FunctionName, newClass);
				stack.ResetRetVar();
				return;
			}

			// actual creation

			IUClass obj = stack.Spk.NewClass(newClass, stack, null, true);

			// NewClass was given a null argument list, so this function has no way to pass
			// constructor arguments.
			if (obj == null)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() failed to create new class", FunctionName);
				stack.ResetRetVar();
				return;
			}
			
			// copy array keys from old class
			UAv oldHash = oldObj.GetLocals();
			UAv val = obj.GetLocals();
			// The copy follows newclassfromarray's rules: keys keep their case, "@this" is
			// skipped, and old values overwrite what the constructor set. The old object is only
			// read, so afterwards there are two separate objects.
			foreach (var ele in oldHash.GetHash())
			{
				if (ele.Key == "@this") { continue; }
				val.Set(ele.Key, ele.Value.Clone());
			}
			
			// if we need to wake up the new class, fetch the __wakeup constructor and do the deed
			if (wakeup)
			{
				// If the object is not a function provider, or has no __wakeup, the wakeup request
				// is silently ignored.
				IUFunctionProvider prov = obj as IUFunctionProvider;
				if (prov != null)
				{
					// Whatever __wakeup returns is discarded; the result is always the new object.
					IUFunction func = prov.ProviderGetFunction("__wakeup");
					if (func != null)
					{
						// __wakeup runs with the new object's stack, and only
						// when the third argument is true and the class provides that function.
						stack.Spk.CallFunction(func, new USpkComputableList(), obj.GetStack(), stack);
					}
				}
			}
			
			stack.SetRetVar(new USv(new UOv(obj)));
		}
	}

	/// <summary>
	/// classlist([regex]) returns a list with one {"Name"=&gt;key} array per registered class,
	/// filtered by the regex when one is given.
	/// </summary>
	public class USpkFuncClassList : IUFunction
	{
		public USpkFuncClassList()
		{
		}

		public string FunctionName { get { return "classlist"; } }
		public bool IsFunction { get { return true; } }

		public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
		public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }

		public bool IsFunctionDisposed { get; set; }
		public void FunctionDispose()
		{
			if (IsFunctionDisposed) { return; }
			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			if (args.Count != 0 && args.Count != 1)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 0 or 1 param", FunctionName);
				stack.ResetRetVar();
				return;
			}

			UAv val = new UAv();

			// regex match: only append classes that match
			USpkRegexMatch re = (args.Count < 1 ? null : (args[0] as USpkRegexMatch ?? args[0].GetSv(paramStack).GetObject<USpkRegexMatch>()));
			// The argument may be a regex literal or a variable holding one; anything else leaves
			// re null and gives the full list, so classlist("abc") returns every class rather than
			// raising an error.
			if (re != null)
			{
				// The matcher is bound to this call's stack and recompiled once, before the loop.
				re.Matcher.Stack = stack;
				re.Matcher.Recompile();

				UAv reCaptures = new UAv();
				foreach (var ele in stack.Spk.ClassList.GetHash())
				{
					// see if we have a regex match 
					reCaptures.Clear(false);
					stack.Spk.WipeRegexCaptures(paramStack);

					if (re.Matcher.DoMatch(reCaptures, ele.Key))
					{
						stack.Spk.PushRegexCaptures(reCaptures, paramStack);

						USv svobj = new USv();
						svobj.SetValueArray();
						UAv aobj = svobj.GetArray();
						// Name is the registry key as stored; the other lookups here reach those
						// keys with lowercased names.
						aobj.Set("Name", ele.Key);

						// Push appends, so matches appear in registry iteration order.
						val.Push(svobj);
					}
				}

				stack.SetRetVar(val);
				return;
			}

			// otherwise, return the lot

			foreach (var ele in stack.Spk.ClassList.GetHash())
			{
				USv svobj = new USv();
				svobj.SetValueArray();
				UAv aobj = svobj.GetArray();
				aobj.Set("Name", ele.Key);

				val.Push(svobj);
			}

			stack.SetRetVar(val);
		}
	}

	/// <summary>
	/// classexists(name) returns whether the lowercased name is a registry key, so mixed-case names
	/// from scripts still match.
	/// </summary>
	public class USpkFuncClassExists : IUFunction
	{
		public USpkFuncClassExists()
		{
		}

		public string FunctionName { get { return "classexists"; } }
		public bool IsFunction { get { return true; } }

		public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
		public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }

		public bool IsFunctionDisposed { get; set; }
		public void FunctionDispose()
		{
			if (IsFunctionDisposed) { return; }
			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			if (args.Count != 1)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
				stack.ResetRetVar();
				return;
			}

			string name = args[0].GetSv(paramStack).ToStringLc();

			bool exists = stack.Spk.ClassList.KeyExists(name);
			stack.SetRetVar(exists);
		}
	}

	/// <summary>
	/// classfuncexists(class, func) returns false, never an error, when the class or the function
	/// is missing.
	/// </summary>
	public class USpkFuncClassFuncExists : IUFunction
	{
		public USpkFuncClassFuncExists()
		{
		}

		public string FunctionName { get { return "classfuncexists"; } }
		public bool IsFunction { get { return true; } }

		public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
		public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }

		public bool IsFunctionDisposed { get; set; }
		public void FunctionDispose()
		{
			if (IsFunctionDisposed) { return; }
			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			if (args.Count != 2)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			string name = args[0].GetSv(paramStack).ToStringLc();
			string func = args[1].GetSv(paramStack).ToStringLc();

			if (!stack.Spk.ClassList.KeyExists(name))
			{
				stack.SetRetVar(false);
				return;
			}

			USv get = stack.Spk.ClassList.Get(name);
			// A registry entry holds either a script class with its own FuncList or a native
			// IUClass; the script class is tried first.
			USpkClass sclass = get.GetObject<USpkClass>();
			if (sclass != null)
			{
				stack.SetRetVar(sclass.FuncList.KeyExists(func));
				return;
			}

			IUClass iuclass = get.GetObject<IUClass>();
			if (iuclass == null)
			{
				stack.SetRetVar(false);
				return;
			}

			IUFunctionProvider prov = iuclass as IUFunctionProvider;
			
			// A native class that is not a function provider counts as having no functions.
			if (prov == null || !prov.IsFunctionProvider())
			{
				stack.SetRetVar(false);
				return;
			}

			stack.SetRetVar(prov.ProviderHasFunction(func));
		}
	}

	/// <summary>
	/// unsetclassfunc(class, func) removes a function from a class. It resolves the class the same
	/// way as classfuncexists, but a missing class, provider or function raises an error instead of
	/// returning false.
	/// </summary>
	public class USpkFuncUnsetClassFunc : IUFunction
	{
		public USpkFuncUnsetClassFunc()
		{
		}

		public string FunctionName { get { return "unsetclassfunc"; } }
		public bool IsFunction { get { return true; } }

		public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
		public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }

		public bool IsFunctionDisposed { get; set; }
		public void FunctionDispose()
		{
			if (IsFunctionDisposed) { return; }
			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			if (args.Count != 2)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			string name = args[0].GetSv(paramStack).ToStringLc();
			string func = args[1].GetSv(paramStack).ToStringLc();

			if (!stack.Spk.ClassList.KeyExists(name))
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() there is no class called '%s'", FunctionName, name);
				stack.ResetRetVar();
				return;
			}

			USv get = stack.Spk.ClassList.Get(name);
			
			// sputnik classes
			USpkClass sclass = get.GetObject<USpkClass>();
			if (sclass != null)
			{
				if (!sclass.FuncList.KeyExists(func))
				{
					stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() class '%s' does not have a function named '%s'", FunctionName, name, func);
					stack.ResetRetVar();
					return;
				}

				// The return value is whatever Delete reports.
				stack.SetRetVar(sclass.FuncList.Delete(func, true));
				return;
			}

			// all other classes 

			// try to fetch the corresponding c# class
			IUClass iuclass = get.GetObject<IUClass>();

			if (iuclass == null)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() failed to get class '%s' (might be corrupted)", FunctionName, name);
				stack.ResetRetVar();
				return;
			}

			// see if we can convert it into a function provider
			IUFunctionProvider prov = iuclass as IUFunctionProvider;

			if (prov == null || !prov.IsFunctionProvider())
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() class '%s' does not have a function provider!", FunctionName, name);
				stack.ResetRetVar();
				return;
			}

			// check to see if the function provider has the function
			if (!prov.ProviderHasFunction(func))
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() class '%s' does not have a function named '%s'", FunctionName, name, func);
				stack.ResetRetVar();
				return;
			}

			// delete the function within the provider
			stack.SetRetVar(prov.ProviderDelFunction(func));
		}
	}

	/// <summary>
	/// unsetclass(name) removes a class from the registry and returns true.
	/// </summary>
	public class USpkFuncUnsetClass : IUFunction
	{
		public USpkFuncUnsetClass()
		{
		}

		public string FunctionName { get { return "unsetclass"; } }
		public bool IsFunction { get { return true; } }

		public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
		public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }

		public bool IsFunctionDisposed { get; set; }
		public void FunctionDispose()
		{
			if (IsFunctionDisposed) { return; }
			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			if (args.Count != 1)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
				stack.ResetRetVar();
				return;
			}

			// Like the other lookups here the name is lowercased to match the stored keys.
			string name = args[0].GetSv(paramStack).ToStringLc();

			// Reserved names are refused only while CheckReserveClassNames is on, and this is
			// checked before existence, so a reserved name reports the internal-class error even
			// if it is absent.
			if (stack.Spk.CheckReserveClassNames && stack.Spk.ReservedClassNames.KeyExists(name))
			{
				stack.Handler.ThrowException(UError.IllegalAction, "%s() cannot unset class '%s' since it is an internal class", FunctionName, name);
				stack.ResetRetVar();
				return;
			}

			if (!stack.Spk.ClassList.KeyExists(name))
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() there is no class called '%s'", FunctionName, name);
				stack.ResetRetVar();
				return;
			}

			// Only the registry entry is deleted here; nothing in this method touches existing
			// instances of the class.
			stack.Spk.ClassList.Delete(name, true);
			stack.SetRetVar(true);
		}
	}

	/// <summary>
	/// getclassid([obj]) resolves the object like getclassstack and returns its GetClassId value.
	/// </summary>
	public class USpkFuncGetClassId : IUFunction
	{
		public USpkFuncGetClassId()
		{
		}

		public string FunctionName { get { return "getclassid"; } }
		public bool IsFunction { get { return true; } }

		public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
		public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }

		public bool IsFunctionDisposed { get; set; }
		public void FunctionDispose()
		{
			if (IsFunctionDisposed) { return; }
			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			if (args.Count != 0 && args.Count != 1)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 0 or 1 param", FunctionName);
				stack.ResetRetVar();
				return;
			}

			IUClass obj = null;
			
			switch (args.Count)
			{
				case 0:
					obj = UVariableTable.GetSvLocal("@this", paramStack).GetObject<IUClass>();
					break;

				case 1:
					obj = args[0].GetSv(paramStack).GetObject<IUClass>();
					break;
			}

			if (obj == null || !obj.IsClass())
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() could not find a class", FunctionName);
				stack.ResetRetVar();
				return;
			}

			stack.SetRetVar(obj.GetClassId());
		}
	}

	/// <summary>
	/// getclassname([obj]) resolves the object like getclassstack and returns its GetClassName
	/// value.
	/// </summary>
	public class USpkFuncGetClassName : IUFunction
	{
		public USpkFuncGetClassName()
		{
		}

		public string FunctionName { get { return "getclassname"; } }
		public bool IsFunction { get { return true; } }

		public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
		public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }

		public bool IsFunctionDisposed { get; set; }
		public void FunctionDispose()
		{
			if (IsFunctionDisposed) { return; }
			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			if (args.Count != 0 && args.Count != 1)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 0 or 1 param", FunctionName);
				stack.ResetRetVar();
				return;
			}

			IUClass obj = null;
			
			switch (args.Count)
			{
				case 0:
					obj = UVariableTable.GetSvLocal("@this", paramStack).GetObject<IUClass>();
					break;

				case 1:
					obj = args[0].GetSv(paramStack).GetObject<IUClass>();
					break;
			}

			if (obj == null || !obj.IsClass())
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() could not find a class", FunctionName);
				stack.ResetRetVar();
				return;
			}

			stack.SetRetVar(obj.GetClassName());
		}
	}
}
