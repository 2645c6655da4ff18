using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LMarshal;
using Sputnik.LFileSystem;
using Sputnik.LUtils;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LProcess
{
	//////////////////////////////////////////////////
	/*
	  Name: dllimportfuncexists
	  Category: DllImport
	 	Desc: Returns true if a dllimport with the given name exists
	*/
	//////////////////////////////////////////////////
	public class USpkFuncDllImportFuncExists : IUFunction
	{
		//////////////////////////////////////////////////
		public USpkFuncDllImportFuncExists() { }
		//////////////////////////////////////////////////
		public string FunctionName
		{
			get { return ("dllimportfuncexists"); }
		}
		//////////////////////////////////////////////////
		public bool IsFunction { get { return true; } }
		//////////////////////////////////////////////////
		public USpkFunctionArgs FunctionArgs
		{
			get
			{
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

			IsFunctionDisposed	= true;
		}
		//////////////////////////////////////////////////
		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			USv sv = new USv();
			return (sv);
		}
		//////////////////////////////////////////////////
		public void	FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			// Exactly one argument, the import name; any other count raises an error and resets
			// the return value.
			if (args.Count != 1)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
				stack.ResetRetVar();
				return;
			}

			// Get the name of dll-import
			string			name	= args[0].GetSv(paramStack).ToStringLc();

			// The name is lower-cased before lookup, so the check ignores case, while
			// dllimportunset passes the name through unchanged.
			bool			status	= stack.Spk.DllImportFuncs.Exists(name);
			stack.SetRetVar(status);
		}
	}

	//////////////////////////////////////////////////
	/*
	  Name: shellexec
	  Category: Process
	 	Desc: Executes a shell command.
 				If a function is provided as the 2nd param, then
 				it is passed on to the execution
	*/
	//////////////////////////////////////////////////
	public class	USpkFuncShellExec : IUFunction
	{
		//////////////////////////////////////////////////
		public USpkFuncShellExec() { }
		//////////////////////////////////////////////////
		public string FunctionName
		{
			get { return ("shellexec"); }
		}
		//////////////////////////////////////////////////
		public bool IsFunction { get { return true; } }
		//////////////////////////////////////////////////
		public USpkFunctionArgs FunctionArgs
		{
			get
			{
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

			IsFunctionDisposed	= true;
		}
		//////////////////////////////////////////////////
		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			USv sv = new USv();
			return (sv);
		}
		//////////////////////////////////////////////////
		public void	FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			// The execution helper is disposed when this call returns, on every branch of the
			// switch.
			using (UExecution exec = new UExecution())
			{
				int 		num		= args.Count;
				switch (num)
				{
					case 1:
						USv		v1	= args[0].GetSv(paramStack);
						// One argument runs the command with no callback and stores the result
						// with the extra true flag, as the fallback for two arguments does.
						stack.SetRetVar(exec.ShellExec((string)v1), true);
						return;

					case 2:
						USv		v2		= args[0].GetSv(paramStack);
						USv		v3		= args[1].GetSv(paramStack);
						IUFunction	func	= v3.GetObject<IUFunction>();
						// A callable function that has not been disposed takes priority over the
						// array form; a disposed function falls through to the array check or to a
						// plain run.
						if (func != null && func.IsFunction && !func.IsFunctionDisposed)
						{
							// With a callback the second ShellExec argument is false here; only
							// the three-argument form lets the caller choose it.
							stack.SetRetVar(exec.ShellExec((string)v2, false, func, stack));
							return;
						}

						// Check if its a valid array
						if (v3.Type == USvType.Array)
						{
							UAv 	array2		= v3.GetArray();
							// An array as the second argument selects the overload that takes the
							// array instead of a callback.
							stack.SetRetVar(exec.ShellExec((string)v2, array2));
							return;
						}

						// Default
						stack.SetRetVar(exec.ShellExec((string)v2), true);
						return;

					case 3:
						USv		v5		= args[0].GetSv(paramStack);
						IUFunction	func2	= args[1].GetSv(paramStack).GetObject<IUFunction>();
						bool	flagVal	= args[2].GetSv(paramStack).ToBool();
						// Unlike the two-argument form, here a non-function second argument is an
						// error rather than a fallback, and a disposed function is not rejected.
						if (func2 == null || !func2.IsFunction)
						{
							stack.ResetRetVar();
							stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() expects a function", FunctionName);
							return;
						}

						stack.SetRetVar(exec.ShellExec((string)v5, flagVal, func2, stack));
						return;

					default:
						// Zero arguments or more than three arguments end up here, and the return
						// value is false.
						stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1, 2 or 3 params", FunctionName);
						stack.SetRetVar(false);
						return;
				}
			}
		}
	}

	//////////////////////////////////////////////////
	/*
	  Name: dllimportunset
	  Category: DLL
	 	Desc: Removes a particular dllimport by name
	*/
	//////////////////////////////////////////////////
	public class USpkFuncDllImportUnset : IUFunction
	{
		//////////////////////////////////////////////////
		public USpkFuncDllImportUnset() { }
		//////////////////////////////////////////////////////
		public string FunctionName
		{
			get { return ("dllimportunset"); }
		}
		//////////////////////////////////////////////////////
		public bool IsFunction { get { return true; } }
		//////////////////////////////////////////////////
		public USpkFunctionArgs FunctionArgs
		{
			get
			{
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

			IsFunctionDisposed	= true;
		}
		//////////////////////////////////////////////////
		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			USv sv = new USv();
			return (sv);
		}
		//////////////////////////////////////////////////
		public void	FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			// Check the argument count
			if (args.Count != 1)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
				stack.SetRetVar(false);
				return;
			}

			// Get the name of what we are removing
			string			name	= args[0].GetSv(paramStack).ToString();

			// Check if the target exists
			if (!stack.Spk.DllImportFuncs.Exists(name))
			{
				stack.SetRetVar(false);
				// A missing name sets false and raises an error, so callers cannot use a false
				// return as a quiet "not found".
				stack.Handler.ThrowException(UError.ObjectNull, "%s() there is no DllImport with the name '%s'", FunctionName, name);
				return;
			}

			// Remove the target from dll imports
			stack.Spk.DllImportFuncs.Remove(name);
			stack.SetRetVar(true);
		}
	}

	//////////////////////////////////////////////////
	/*
	  Name: dllimportfunc
	  Category: DllImport
	 	Desc: Returns a DllImport function
	*/
	//////////////////////////////////////////////////
	public class USpkFuncDllImportFunc : IUFunction
	{
		//////////////////////////////////////////////////
		public USpkFuncDllImportFunc() { }
		//////////////////////////////////////////////////
		public string FunctionName
		{
			get { return ("dllimportfunc"); }
		}
		//////////////////////////////////////////////////
		public bool IsFunction { get { return true; } }
		//////////////////////////////////////////////////
		public USpkFunctionArgs FunctionArgs
		{
			get
			{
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

			IsFunctionDisposed	= true;
		}
		//////////////////////////////////////////////////
		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			USv sv = new USv();
			return (sv);
		}
		//////////////////////////////////////////////////
		public void	FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			// Check the argument count
			if (args.Count != 5)
			{
				stack.SetRetVar(false);
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 5 params", FunctionName);
				return;
			}

			// Get the name and look up the dllimport function
			string			name	= args[0].GetSv(paramStack).ToString();
			// This builds on the dllimport built-in through the core function list, so it depends
			// on that function being registered under the name "dllimport".
			IUFunction		func	= stack.Spk.CoreFuncList.Find("dllimport");

			// If we have an object
			if (func != null)
			{
				// Execute the function
				USpkComputableList		cpL		= new USpkComputableList();
				// Adding FlagReturnFunction after a colon makes dllimport's five-argument path
				// compile and load the wrapper, then return the generated function instead of
				// true. For example "foo" becomes "foo:###dllimportfunc###".
				cpL.Add(new USpkIdentifier(name + ":" + USpkFuncDllImport.FlagReturnFunction));
				cpL.Add(args[1]);
				cpL.Add(args[2]);
				cpL.Add(args[3]);
				cpL.Add(args[4]);

				func.FunctionExecute(cpL, paramStack, stack);
				// The temporary argument list is disposed after the call and before the result is
				// read, so only the return value is used.
				cpL.Dispose();

				// Get the retvar as a function
				IUFunction	retfunc	= stack.GetRetVar().GetObject<IUFunction>();
				if (retfunc == null)
				{
					stack.ResetRetVar();
					stack.Handler.ThrowException(UError.ObjectNull, "%s() failed to get a valid dll function object", FunctionName);
					return;
				}

				// Set the return vars
				stack.SetRetVar(retfunc, true);
				return;
			}

			// Default
			stack.Handler.ThrowException(UError.ObjectNull, "%s() could not find DllImport() function", FunctionName);
		}
	}

	//////////////////////////////////////////////////
	/*
	  Name: dllimport
	  Category: DllImport
	 	Desc: Imports a DLL via DLLImport generation
	*/
	//////////////////////////////////////////////////
	public class USpkFuncDllImport : IUFunction
	{
		//////////////////////////////////////////////////
		public USpkFuncDllImport() { }
		//////////////////////////////////////////////////
		public static string	FlagReturnFunction	= "###dllimportfunc###";
		//////////////////////////////////////////////////
		public static Dictionary<string, bool>	OnceDlLs = new Dictionary<string, bool>();
		//////////////////////////////////////////////////
		private static int FlagColon(string s)
		{
			int		start	= (s.Length > 2 && s[1] == ':' && (s[2] == '\\' || s[2] == '/')) ? 2 : 0;
			return (s.IndexOf(':', start));
		}
		//////////////////////////////////////////////////
		public string FunctionName
		{
			get { return ("dllimport"); }
		}
		//////////////////////////////////////////////////
		public bool IsFunction { get { return true; } }
		//////////////////////////////////////////////////
		public USpkFunctionArgs FunctionArgs
		{
			get
			{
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

			IsFunctionDisposed	= true;
		}
		//////////////////////////////////////////////////
		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			USv sv = new USv();
			return (sv);
		}
		//////////////////////////////////////////////////
		public void	FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			// Check the argument count
			if (args.Count != 1 && args.Count != 5 && args.Count != 6)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1, 5 or 6 params", FunctionName);
				stack.SetRetVar(false);
				return;
			}

			// Depending on args type
			if (args.Count == 1)
			{
				// Set the return
				stack.SetRetVar(false);

				// Try to load using a single parameter
				USv			v1	= args[0].GetSv(paramStack);

				if (v1.Type != USvType.Array)
				{
					String 		file	= (string)v1;
					String		fileN	= "";

					// Check if there is a flag
					if (FlagColon(file) > 0)
					{
						String		flagS	= file.Substring(FlagColon(file) + 1).Trim().ToLower();
						fileN	= file.Substring(0, FlagColon(file)).Trim();

						// Depending on flag
						switch (flagS)
						{
							// "once" is the only flag accepted. A repeated path returns true
							// without loading anything again. The path is recorded before the
							// existence check, so a missing file still counts as loaded for later
							// calls.
							case "once":
								// If it doesn't already exist, add it
								if (!OnceDlLs.ContainsKey(fileN.ToLower()))
								{
									OnceDlLs.Add(fileN.ToLower(), true);
								}

								// Otherwise skip loading
								else
								{
									stack.SetRetVar(true);
									return;
								}
								break;

							default:
								stack.SetRetVar(false);
								stack.Handler.ThrowException(UError.FunctionWrongParamType, FunctionName + "() @Flag '" + flagS + "' is invalid");
								return;
						}
					}

					// Otherwise set it normally
					else
					{
						fileN	= file.Trim();
					}

					// The path of the dynamic library
					String		filePath = fileN;

					// Check the file exists
					if (UIo.File.Exists(fileN))
					{
						// A plain path loads an existing library directly, with no source
						// generation or compile step.
						UDllImport		impFile	= new UDllImport(stack.Spk, fileN);

						// Load the DLLImport()
						if (!impFile.Load())
						{
							stack.SetRetVar(false);
							stack.Handler.ThrowException(UError.ParseError, FunctionName + "() failed to generate DLLImport: " + impFile.ErrorStr);
							return;
						}

						// Return that we loaded successfully
						stack.SetRetVar(true);
					}

					// Otherwise display an error
					else
					{
						stack.SetRetVar(false);
						stack.Handler.ThrowException(UError.FunctionWrongParamType, FunctionName + "() dll '" + filePath + "' cannot be found");
					}
					return;
				}


				// Get the array
				UAv		va1	= v1.GetArray();

				// If there is no array
				if (va1 == null)
				{
					stack.SetRetVar(false);
					stack.Handler.ThrowException(UError.FunctionWrongParamType, FunctionName + "() expects an array");
					return;
				}

				// The source code and other data
				UDllImport					imp			= null;				// Default to null
				StringBuilder				impExtend	= new StringBuilder();	// Default to empty
				Boolean						found		= false;				// Have we found the dynamic library to make?
				String						mkDll		= "";					// What dll library to create from this array?
				String						mkFile		= "";					// What file to write the source to?
				Boolean						flagOut		= false;				// Flag if we need to write to the file or not.
				Dictionary<String, String>	keyColl		= new Dictionary<string, string>();

				// For each collection
				foreach (KeyValuePair<String, USv> pair in v1.GetArray().GetHash())
				{
					// If the type isn't an array..
					if (pair.Value.Type != USvType.Array)
					{
						String		str		= (String)pair.Value;

						// If this is a @keyname
						if (str.Length > 0 && str[0] == '@')
						{
							// If this is a keyname with a value
							if (str.IndexOf(':') > 0)
							{
								String		keyVal	= str.Split(':')[1].Trim();

								// Remove everything after the : and start from @
								str	= str.Split(':')[0].Trim().TrimStart('@').ToLower();

								// Make sure it isn't a duplicte
								if (!keyColl.ContainsKey(str))
								{
									keyColl.Add(str, keyVal);
								}

								// Otherwise throw a param error
								else
								{
									stack.SetRetVar(false);
									stack.Handler.ThrowException(UError.FunctionWrongParamType, FunctionName + "() @Key '" + str + "' has already been declared");
									return;
								}
							}

							// Otherwise just add the keyname with no value
							else
							{
								// Remove the leading @
								str	= str.Trim().TrimStart('@').ToLower();

								// Make sure it isn't a duplicte
								if (!keyColl.ContainsKey(str))
								{
									keyColl.Add(str, "");
								}

								// Otherwise throw a param error
								else
								{
									stack.SetRetVar(false);
									stack.Handler.ThrowException(UError.FunctionWrongParamType, FunctionName + "() @Key '" + str + "' has already been declared");
									return;
								}
							}
						}

						// If we already found the dynamic library to make..
						else if (found)
						{
							// A second non-"@" string is rejected, because only one target library
							// may be named.
							stack.SetRetVar(false);
							stack.Handler.ThrowException(UError.FunctionWrongParamType, FunctionName + "() expects 1 or more array with 5 elements in its array");
							return;
						}


						// Otherwise it names the dll to make, optionally followed by a file to write the source to
						else
						{
							found	= true;
							// "out.dll:src.cs" gives mkDll "out.dll" and mkFile "src.cs"; a drive
							// colon at the start of a path is not a separator.
							mkDll	= (String)pair.Value;

							// Check if there is a flag
							if (FlagColon(mkDll) > 0)
							{
								mkFile	= mkDll.Substring(FlagColon(mkDll) + 1).Trim();
								mkDll	= mkDll.Substring(0, FlagColon(mkDll)).Trim();

								flagOut	= true;
							}
						}


						// Move on
						continue;
					}

					// Get the array
					UAv			array	= pair.Value.GetArray();

					// Make sure the array is valid -- 5 things
					if (array == null || array.Count != 5)
					{
						stack.SetRetVar(false);
						stack.Handler.ThrowException(UError.FunctionWrongParamType, FunctionName + "() expects 1 or more valid arrays");
						return;
					}

					// Get all elements
					USv			v1a		= array.Get("0");
					USv			v2	= array.Get("1");
					USv			v3	= array.Get("2");
					USv			v4		= array.Get("3");
					USv			v5		= array.Get("4");

					// Make sure everything is good
					if (v1a == null || v2 == null || v3 == null || v4 == null || v5 == null)
					{
						stack.SetRetVar(false);
						stack.Handler.ThrowException(UError.FunctionWrongParamType, FunctionName + "() expects 1 or more valid arrays");
						return;
					}

					// Setup an entry
					UDllImport			entry		= new UDllImport(
						stack.Spk,
						(String)v1a,
						(String)v2,
						(String)v3,
						(String)v4,
						(String)v5,
						"",
						keyColl
					);

					// The last valid entry becomes the carrier that produces the shared header,
					// main source and footer; the other entries add only their bodies.
					imp					= entry;

					// Leave out the file header/footer for each entry
					entry.IgnoreFooter 		= true;
					entry.IgnoreHeader 		= true;

					// Create the source entry
					if (!entry.CreateSource(stack))
					{
						stack.SetRetVar(false);
						stack.Handler.ThrowException(UError.ParseError, FunctionName + "() failed to create source: " + entry.ErrorStr);
						return;
					}

					// Append to current string
					impExtend.AppendLine(entry.SourceCode);
				}

				// Check if we were able to create a dll import at all
				if (imp == null)
				{
					stack.SetRetVar(false);
					stack.Handler.ThrowException(UError.ParseError, FunctionName + "() failed to find a valid DLLImport to create");
					return;
				}

				// Set to make the header, body, and footer
				imp.IgnoreFooter	= false;
				imp.IgnoreHeader	= false;
				imp.MakeDll			= mkDll;

				// Create the source code
				imp.SourceCode	= imp.CreateHeaderSource() + imp.CreateMainSource() + impExtend + imp.CreateFooterSource();

				// Write  the source code to the file
				if (flagOut)
				{
					// The source is written before compiling, so the file exists even if the
					// compile then fails.
					UIo.File.WriteAllText(mkFile, imp.SourceCode);
				}

				// Compile the source code to the dynamic library
				if (!imp.Compile())
				{
					stack.SetRetVar(false);
					stack.Handler.ThrowException(UError.ParseError, FunctionName + "() failed to compile: " + imp.ErrorStr);
					return;
				}


				// Load the dynamic library
				if (!found && !imp.Load())
				{
					stack.SetRetVar(false);
					stack.Handler.ThrowException(UError.ParseError, FunctionName + "() failed to generate DLLImport: " + imp.ErrorStr);
					return;
				}


				// Return that we loaded successfully
				stack.SetRetVar(true);
				return;
			}

			// Since we're loading the DLL using the given arguments
			else
			{
				// Get the 5 parameters
				String		name		= (String)args[0].GetSv(paramStack);
				String		nameMsc		= (String)args[1].GetSv(paramStack);
				String		nameM		= (String)args[2].GetSv(paramStack);
				String		execM		= (String)args[3].GetSv(paramStack);
				String		funcs		= (String)args[4].GetSv(paramStack);
				// When present, the sixth argument may be "path:other". In that case the text
				// after the colon is where the source is written, and "path" goes to the importer.
				String		writeFile	= (args.Count < 6 ? "" : (String)args[5].GetSv(paramStack));
				String		writeFlag	= "";

				// Handle the flag
				{
					// Check if this has a flag
					Boolean		dllCall	= false;
					Boolean		writeNo	= false;

					// Check if this has a flag for return dllimport or dllcall
					if (FlagColon(name) > 0)
					{
						// The only allowed flag on the name is FlagReturnFunction, which
						// dllimportfunc adds. Any other text after a colon is an invalid name.
						String		flag	= name.Substring(FlagColon(name) + 1).Trim();

						if (flag == FlagReturnFunction)
						{
							dllCall	= true;
							name	= name.Substring(0, FlagColon(name)).Trim();
						}

						// Invalid flag
						else
						{
							stack.SetRetVar(false);
							stack.Handler.ThrowException(UError.ParseError, FunctionName + "() Invalid DLL name '" + name + "'");
							return;
						}
					}

					// Check if we append a filename to save the source to
					if (FlagColon(writeFile) > 0)
					{
						// Here the text after the first colon is the target path, and only the
						// part before it is passed to the constructor.
						writeFlag	= writeFile.Substring(FlagColon(writeFile) + 1).Trim();
						writeFile	= writeFile.Substring(0, FlagColon(writeFile)).Trim();
						writeNo	= true;
					}


					// Setup the return value
					stack.SetRetVar(false);

					// Build a class to create a wrapper to the DllImport function
					UDllImport		imp		= new UDllImport(stack.Spk, name, nameMsc, nameM, execM, funcs, writeFile, null)
					{
						// If we're returning a function, then get the new dll matching object
						IsDllCall	= dllCall
					};

					// Create the source code for the DllImport
					if (!imp.CreateSource(stack))
					{
						stack.SetRetVar(false);
						stack.Handler.ThrowException(UError.ParseError, FunctionName + "() failed to create source: " + imp.ErrorStr);
						return;
					}

					// Write the source to a file
					if (writeNo)
					{
						UIo.File.WriteAllText(writeFlag, imp.SourceCode);
					}

					// Compile the DLLImport()
					if (!imp.Compile())
					{
						stack.SetRetVar(false);
						stack.Handler.ThrowException(UError.ParseError, FunctionName + "() failed to compile: " + imp.ErrorStr);
						return;
					}


					// Create and load the DLLImport()
					if (!imp.Load())
					{
						stack.SetRetVar(false);
						stack.Handler.ThrowException(UError.ParseError, FunctionName + "() failed to generate DLLImport: " + imp.ErrorStr);
						return;
					}


					// If we're returning a function
					if (dllCall)
					{
						// Get the import and then dispose of the marshal importer
						IUFunction	sFunc	= imp.MyImport;
						imp.Dispose();

						// Return the function
						stack.SetRetVar(sFunc, true);
						return;
					}

					// Return that we loaded successfully
					stack.SetRetVar(true);
				}
			}
		}
	}

	//////////////////////////////////////////////////
	/*
	  Name: dllimportlist
	  Category: Secondary
	 	Desc: Return an array of all available dllimports
	*/
	//////////////////////////////////////////////////
	public class USpkFuncDllImportList : IUFunction
	{
		//////////////////////////////////////////////////
		public USpkFuncDllImportList() { }
		//////////////////////////////////////////////////
		public string FunctionName
		{
			get { return ("dllimportlist"); }
		}
		//////////////////////////////////////////////////
		public bool IsFunction { get { return true; } }
		//////////////////////////////////////////////////
		public USpkFunctionArgs FunctionArgs
		{
			get
			{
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

			IsFunctionDisposed	= true;
		}
		//////////////////////////////////////////////////
		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			USv sv = new USv();
			return (sv);
		}
		//////////////////////////////////////////////////
		public void	FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			// Check the argument count
			if (args.Count != 0 && args.Count != 1)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 0 or 1 params", FunctionName);
				stack.ResetRetVar();
				return;
			}


			// Setup our required properties
			UAv					finalA		= new UAv();

			// If there is a match pattern, then match and continue
			USpkRegexMatch		match		= (args.Count < 1 ? null : (object)args[0] as USpkRegexMatch ?? args[0].GetSv(paramStack).GetObject<USpkRegexMatch>());
			if (match != null)
			{
				// Recompile
				match.Matcher.Stack		= stack;
				match.Matcher.Recompile();

				// Setup our required properties
				UAv					currentA		= new UAv();

				// For each function and object..
				foreach (IUFunction func in stack.Spk.DllImportFuncs.All())
				{
					// Clear current array
					currentA.Clear(false);

					// Match the pattern
					stack.Spk.WipeRegexCaptures(paramStack);

					if (match.Matcher.DoMatch(currentA, func.FunctionName))
					{
						// Captures are pushed only on a match, so after the loop they hold the
						// captures of the last function that matched.
						stack.Spk.PushRegexCaptures(currentA, paramStack);

						// Create our main array
						USv					currentSV		= new USv();
						currentSV.SetValueArray();
						UAv					innerA			= currentSV.GetArray();

						innerA.Set("Name", func.FunctionName);

						// Push this array to our main array
						finalA.Push(currentSV);
					}
				}

				// Set it to what we need
				stack.SetRetVar(finalA);
				return;
			}


			// For each function and object..
			foreach (IUFunction func in stack.Spk.DllImportFuncs.All())
			{
				// Create our main array
				USv					currentSV		= new USv();
				currentSV.SetValueArray();
				UAv					innerA			= currentSV.GetArray();

				innerA.Set("Name", func.FunctionName);

				// Push this array to our main array
				finalA.Push(currentSV);
			}

			// Set it to what we need
			stack.SetRetVar(finalA);
		}
	}

	//////////////////////////////////////////////////
	/*
	  Name: dllimportfuncinfo
	  Category: Secondary
	 	Desc: Returns information about a particular dllimport
	*/
	//////////////////////////////////////////////////
	public class USpkFuncDllImportFuncInfo : IUFunction
	{
		//////////////////////////////////////////////////
		public USpkFuncDllImportFuncInfo() { }
		//////////////////////////////////////////////////
		public string FunctionName
		{
			get { return ("dllimportfuncinfo"); }
		}
		//////////////////////////////////////////////////
		public bool IsFunction { get { return true; } }
		//////////////////////////////////////////////////
		public USpkFunctionArgs FunctionArgs
		{
			get
			{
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

			IsFunctionDisposed	= true;
		}
		//////////////////////////////////////////////////
		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			USv sv = new USv();
			return (sv);
		}
		//////////////////////////////////////////////////
		public void	FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			if (args.Count != 1)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
				stack.ResetRetVar();
				return;
			}

			// The name is lower-cased before lookup, and the error message shows this lower-cased
			// form.
			string				nameL	= args[0].GetSv(paramStack).ToStringLc();
			IUFunction			entry	= stack.Spk.DllImportFuncs.Find(nameL);

			// If the function doesn't exist...
			if (entry == null)
			{
				stack.Handler.ThrowException(UError.FunctionNotFound, "%s() there is no DllImport named '%s'", FunctionName, nameL);
				stack.ResetRetVar();
				return;
			}


			UAv					retA	= new UAv();

			retA.Set("Name", entry.FunctionName);

			// "Args" is added only when the signature text is not empty, and the flag keys are
			// added only when set, so callers must check that a key exists.
			if (!String.IsNullOrEmpty(entry.FunctionArgs.Base()))
			{
				retA.Set("Args", entry.FunctionArgs.Base());
			}

			if (UEnumUtils.HasFlag(entry.FunctionFlags, UFunctionFlags.DontSpawnStack))
			{
				retA.Set("FlagDontSpawnStack", true);
			}

			if (UEnumUtils.HasFlag(entry.FunctionFlags, UFunctionFlags.Synchronized))
			{
				retA.Set("FlagSynchronized", true);
			}

			stack.SetRetVar(retA);
		}
	}
}
