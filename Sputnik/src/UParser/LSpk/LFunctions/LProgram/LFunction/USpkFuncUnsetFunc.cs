using LumenWorks.Framework.IO.Csv;
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using System.Web;
using System.IO.Compression;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Numerics;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Xml;
using System.Runtime.InteropServices;
using WMI = System.Management;
using Microsoft.CSharp;


namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LFunction
{
	/// <summary>
	/// Removes a user-defined function by name, returning true when it was found and removed, or
	/// false when the user table has no entry for it; core and DllImport functions are not looked
	/// up here.
	/// </summary>
	public class USpkFuncUnsetFunc : IUFunction
	{
		public USpkFuncUnsetFunc()
		{
		}

		public string FunctionName
		{
			get
			{
				return "unsetfunc";
			}
		}
		public bool IsFunction
		{
			get
			{
				return true;
			}
		}
		public USpkFunctionArgs FunctionArgs
		{
			get
			{
				return new USpkFunctionArgs();
			}
		}
		public UFunctionFlags FunctionFlags
		{
			get
			{
				return UFunctionFlags.None;
			}
		}
		/// <summary>
		/// Set only by FunctionDispose; funcname and funcinfo below treat a function whose flag is
		/// set as if no function were there.
		/// </summary>
		public bool IsFunctionDisposed { get; set; }
		/// <summary>
		/// Idempotent: a second call returns at once because the flag is already set.
		/// </summary>
		public void FunctionDispose()
		{
			if (IsFunctionDisposed)
			{
				return;
			}

			IsFunctionDisposed = true;
		}

		/// <summary>
		/// Returns a fresh empty value whatever the index, so no argument of this built-in has a
		/// default.
		/// </summary>
		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			if (args.Count != 1)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", this.FunctionName);
				stack.ResetRetVar();
				return;
			}
			USv v1 = args[0].GetSv(paramStack);
			string fname = v1.ToStringLc();
			// Both the Exists check and the null check on Find lead to false, so an entry that
			// exists but resolves to null is reported the same as a missing one.
			if (!stack.Spk.UserFuncList.Exists(fname))
			{
				stack.SetRetVar(false);
				return;
			}
			IUFunction func = stack.Spk.UserFuncList.Find(fname);
			if (func == null)
			{
				stack.SetRetVar(false);
				return;
			}
			// The function is disposed before it leaves the table, so a reference taken earlier
			// with funcref is then rejected by funcname and funcinfo instead of still resolving.
			func.FunctionDispose();
			stack.Spk.UserFuncList.Remove(fname);
			stack.SetRetVar(true);
		}
	}
	/// <summary>
	/// Returns the name of a function object held in a variable, such as one produced by funcref,
	/// rather than looking a function up by name.
	/// </summary>
	public class USpkFuncFuncName : IUFunction
	{
		public USpkFuncFuncName()
		{
		}

		public string FunctionName
		{
			get
			{
				return "funcname";
			}
		}
		public bool IsFunction
		{
			get
			{
				return true;
			}
		}
		public USpkFunctionArgs FunctionArgs
		{
			get
			{
				return new USpkFunctionArgs();
			}
		}
		public UFunctionFlags FunctionFlags
		{
			get
			{
				return UFunctionFlags.None;
			}
		}
		public bool IsFunctionDisposed { get; set; }
		public void FunctionDispose()
		{
			if (IsFunctionDisposed)
			{
				return;
			}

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
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", this.FunctionName);
				stack.ResetRetVar();
				return;
			}
			USv v1 = args[0].GetSv(paramStack);
			IUFunction func = v1.GetObject<IUFunction>();
			// A null object, one already disposed through unsetfunc, or one whose IsFunction is
			// false all raise the same ObjectNull error.
			if ((func == null) || func.IsFunctionDisposed || !func.IsFunction)
			{
				stack.Handler.ThrowException(UError.ObjectNull, "%s() no function was found in the variable", this.FunctionName);
				stack.ResetRetVar();
				return;
			}
			string name = func.FunctionName;
			// An empty or null name gives a reset return value and no error, unlike the
			// missing-object case above.
			if (string.IsNullOrEmpty(name))
			{
				stack.ResetRetVar();
				return;
			}
			stack.SetRetVar(name);
		}
	}
	/// <summary>
	/// Reports whether a function name exists, optionally limited to one function table by the
	/// second argument.
	/// </summary>
	public class USpkFuncFuncExists : IUFunction
	{
		public USpkFuncFuncExists()
		{
		}

		public string FunctionName
		{
			get
			{
				return "funcexists";
			}
		}
		public bool IsFunction
		{
			get
			{
				return true;
			}
		}
		public USpkFunctionArgs FunctionArgs
		{
			get
			{
				return new USpkFunctionArgs();
			}
		}
		public UFunctionFlags FunctionFlags
		{
			get
			{
				return UFunctionFlags.None;
			}
		}
		public bool IsFunctionDisposed { get; set; }
		public void FunctionDispose()
		{
			if (IsFunctionDisposed)
			{
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			if (args.Count != 1 && args.Count != 2)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", this.FunctionName);
				stack.ResetRetVar();
				return;
			}
			string fname = args[0].GetSv(paramStack).ToStringLc();
			// The optional second argument picks the table, defaulting to 0: 0 asks
			// FunctionExists, 1 core only, 2 user-defined only, 3 DllImport only; for example
			// funcexists("foo", 2) is true only for a user function named foo, and a flag of 4
			// raises FunctionWrongParamType.
			int type = args.Count >= 2 ? args[1].GetSv(paramStack).ToInt32() : 0;
			switch(type)
			{
				case 0:
					stack.SetRetVar(stack.Spk.FunctionExists(fname));
					break;
				case 1:
					stack.SetRetVar(stack.Spk.CoreFunctionExists(fname));
					break;
				case 2:
					stack.SetRetVar(stack.Spk.UserFunctionExists(fname));
					break;
				case 3:
					stack.SetRetVar(stack.Spk.DllImportFuncs.Exists(fname));
					break;
				default:
					stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() flag '%d' is invalid", this.FunctionName, type);
					stack.ResetRetVar();
					break;
			}
		}
	}
	/// <summary>
	/// Returns an array of entries, each an array with "Name" and "Type" keys, listing core
	/// functions first, then user-defined, then DllImport ones; an optional regex argument keeps
	/// only names it matches.
	/// </summary>
	public class USpkFuncFuncList : IUFunction
	{
		public USpkFuncFuncList()
		{
		}

		public string FunctionName
		{
			get
			{
				return "funclist";
			}
		}
		public bool IsFunction
		{
			get
			{
				return true;
			}
		}
		public USpkFunctionArgs FunctionArgs
		{
			get
			{
				return new USpkFunctionArgs();
			}
		}
		public UFunctionFlags FunctionFlags
		{
			get
			{
				return UFunctionFlags.None;
			}
		}
		public bool IsFunctionDisposed { get; set; }
		public void FunctionDispose()
		{
			if (IsFunctionDisposed)
			{
				return;
			}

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
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 0 or 1 param", this.FunctionName);
				stack.ResetRetVar();
				return;
			}
			UAv ret = new UAv();
			// The argument node itself is first tested as a regex literal, and only then is it
			// evaluated and searched for a regex object; any other value leaves matcher null and
			// yields the full unfiltered list.
			USpkRegexMatch matcher = (args.Count >= 1) ? ((args[0] as USpkRegexMatch) ?? (args[0].GetSv(paramStack).GetObject<USpkRegexMatch>())) : null;

			if (matcher != null)
			{
				// The matcher is bound to the current stack and recompiled before the first match.
				matcher.Matcher.Stack = stack;
				matcher.Matcher.Recompile();
				UAv tmp = new UAv();

				foreach (IUFunction v1 in stack.Spk.CoreFuncList.All())
				{
					// tmp is cleared and earlier captures wiped before every name, so a failed
					// match leaves no captures from an earlier one; captures left in paramStack
					// after the call therefore come only from the last name examined, and are
					// empty if that name did not match.
					tmp.Clear(false);
					stack.Spk.WipeRegexCaptures(paramStack);
					if (matcher.Matcher.DoMatch(tmp, v1.FunctionName))
					{
						stack.Spk.PushRegexCaptures(tmp, paramStack);
						USv v2 = new USv();
						v2.SetValueArray();
						UAv cur = v2.GetArray();
						cur.Set("Name", v1.FunctionName);
						cur.Set("Type", "Core");
						ret.Push(v2);
					}
				}

				foreach (IUFunction v1 in stack.Spk.UserFuncList.All())
				{
					tmp.Clear(false);
					stack.Spk.WipeRegexCaptures(paramStack);
					if (matcher.Matcher.DoMatch(tmp, v1.FunctionName))
					{
						stack.Spk.PushRegexCaptures(tmp, paramStack);
						USv v2 = new USv();
						v2.SetValueArray();
						UAv cur = v2.GetArray();
						cur.Set("Name", v1.FunctionName);
						cur.Set("Type", "UserDefined");
						ret.Push(v2);
					}
				}

				foreach (IUFunction v1 in stack.Spk.DllImportFuncs.All())
				{
					tmp.Clear(false);
					stack.Spk.WipeRegexCaptures(paramStack);
					if (matcher.Matcher.DoMatch(tmp, v1.FunctionName))
					{
						stack.Spk.PushRegexCaptures(tmp, paramStack);
						USv v2 = new USv();
						v2.SetValueArray();
						UAv cur = v2.GetArray();
						cur.Set("Name", v1.FunctionName);
						cur.Set("Type", "DllImport");
						ret.Push(v2);
					}
				}

				stack.SetRetVar(ret);
				return;
			}

			// Unfiltered path: the same three tables in the same order, each entry built the same
			// way as in the filtered loops.
			foreach (IUFunction v1 in stack.Spk.CoreFuncList.All())
			{
				USv v2 = new USv();
				v2.SetValueArray();
				UAv cur = v2.GetArray();
				cur.Set("Name", v1.FunctionName);
				cur.Set("Type", "Core");
				ret.Push(v2);
			}

			foreach (IUFunction v1 in stack.Spk.UserFuncList.All())
			{
				USv v2 = new USv();
				v2.SetValueArray();
				UAv cur = v2.GetArray();
				cur.Set("Name", v1.FunctionName);
				cur.Set("Type", "UserDefined");
				ret.Push(v2);
			}

			foreach (IUFunction v1 in stack.Spk.DllImportFuncs.All())
			{
				USv v2 = new USv();
				v2.SetValueArray();
				UAv cur = v2.GetArray();
				cur.Set("Name", v1.FunctionName);
				cur.Set("Type", "DllImport");
				ret.Push(v2);
			}

			stack.SetRetVar(ret);
		}
	}
	/// <summary>
	/// Returns the info built by USpkFuncUtils.GetInfo for a function given either as a function
	/// object or as its name.
	/// </summary>
	public class USpkFuncFuncInfo : IUFunction
	{
		public USpkFuncFuncInfo()
		{
		}

		public string FunctionName
		{
			get
			{
				return "funcinfo";
			}
		}
		public bool IsFunction
		{
			get
			{
				return true;
			}
		}
		public USpkFunctionArgs FunctionArgs
		{
			get
			{
				return new USpkFunctionArgs();
			}
		}
		public UFunctionFlags FunctionFlags
		{
			get
			{
				return UFunctionFlags.None;
			}
		}
		public bool IsFunctionDisposed { get; set; }
		public void FunctionDispose()
		{
			if (IsFunctionDisposed)
			{
				return;
			}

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
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", this.FunctionName);
				stack.ResetRetVar();
				return;
			}

			USv func = args[0].GetSv(paramStack);
			IUFunction ret = func.GetObject<IUFunction>();
			string name;
			// A value that holds no function object is treated as a name, lowered and resolved
			// through FindFunction with the current stack; an object keeps its own FunctionName
			// for the error message.
			if (ret == null)
			{
				name = func.ToString().ToLower();
				ret = stack.Spk.FindFunction(name, stack);
			}
			else
			{
				name = ret.FunctionName;
			}

			// Covers a failed name lookup as well as a function object that is disposed or is not
			// a function, reporting all three as FunctionNotFound under the name worked out above.
			if (ret == null || !ret.IsFunction || ret.IsFunctionDisposed)
			{
				stack.Handler.ThrowException(UError.FunctionNotFound, "There is no function named '%s'", name);
				stack.ResetRetVar();
				return;
			}

			stack.SetRetVar(USpkFuncUtils.GetInfo(ret));
		}
	}
	/// <summary>
	/// Resolves a function by name and returns it wrapped in an object value, which funcname and
	/// funcinfo accept in place of a name.
	/// </summary>
	public class USpkFuncFuncRef : IUFunction
	{
		public USpkFuncFuncRef()
		{
		}

		public string FunctionName
		{
			get
			{
				return "funcref";
			}
		}
		public bool IsFunction
		{
			get
			{
				return true;
			}
		}
		public USpkFunctionArgs FunctionArgs
		{
			get
			{
				return new USpkFunctionArgs();
			}
		}
		public UFunctionFlags FunctionFlags
		{
			get
			{
				return UFunctionFlags.None;
			}
		}
		public bool IsFunctionDisposed { get; set; }
		public void FunctionDispose()
		{
			if (IsFunctionDisposed)
			{
				return;
			}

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
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", this.FunctionName);
				stack.ResetRetVar();
				return;
			}

			USv func = args[0].GetSv(paramStack);
			string name = func.ToStringLc();
			IUFunction ret = stack.Spk.FindFunction(name, stack);

			if (ret == null)
			{
				stack.Handler.ThrowException(UError.FunctionNotFound, "There is no function named '%s'", name);
				stack.ResetRetVar();
				return;
			}

			stack.SetRetVar(new USv(new UOv(ret)));
		}
	}
}
namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LCodeDom
{
	/// <summary>
	/// Parses the source text without running it, returning true on success or the parser's error
	/// text on failure.
	/// </summary>
	public class USpkFuncCodeSyntaxCheck : IUFunction
	{
		public USpkFuncCodeSyntaxCheck()
		{
		}

		public string FunctionName
		{
			get
			{
				return "codesyntaxcheck";
			}
		}
		public bool IsFunction
		{
			get
			{
				return true;
			}
		}
		public USpkFunctionArgs FunctionArgs
		{
			get
			{
				return new USpkFunctionArgs();
			}
		}
		public UFunctionFlags FunctionFlags
		{
			get
			{
				return UFunctionFlags.None;
			}
		}
		public bool IsFunctionDisposed { get; set; }
		public void FunctionDispose()
		{
			if (IsFunctionDisposed)
			{
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			if (args.Count != 1 && args.Count != 2)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, this.FunctionName + "() requires 1 or 2 params");
				stack.ResetRetVar();
				return;
			}
			USv src = args[0].GetSv(paramStack);

			UParserReturn<USpkDecls> r;
			string err;
			// The "(CodeSyntaxCheck)" label is passed to the parser as the source name; the parse
			// result is used only to decide success and is then dropped.
			r = stack.Spk.Parser.Parse<USpkDecls>("(CodeSyntaxCheck)", (string)src, false, out err);
			if (r == null || err != null)
			{
				stack.SetRetVar(err, true);
				return;
			}

			stack.SetRetVar(true);
		}
	}
	/// <summary>
	/// Returns the UniqueId, as a string, of an interpreter instance passed as an object value, for
	/// example one made by codespknew or codespkgetcurrent.
	/// </summary>
	public class USpkFuncCodeSpkGetId : IUFunction
	{
		public USpkFuncCodeSpkGetId()
		{
		}

		public string FunctionName
		{
			get
			{
				return "codespkgetid";
			}
		}
		public bool IsFunction
		{
			get
			{
				return true;
			}
		}
		public USpkFunctionArgs FunctionArgs
		{
			get
			{
				return new USpkFunctionArgs();
			}
		}
		public UFunctionFlags FunctionFlags
		{
			get
			{
				return UFunctionFlags.None;
			}
		}
		public bool IsFunctionDisposed { get; set; }
		public void FunctionDispose()
		{
			if (IsFunctionDisposed)
			{
				return;
			}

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
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, this.FunctionName + "() requires 1 param");
				stack.ResetRetVar();
				return;
			}
			USpk run = args[0].GetSv(paramStack).GetObject<USpk>();
			if (run == null)
			{
				stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a Sputnik ref" , this.FunctionName);
				stack.ResetRetVar();
				return;
			}
			stack.SetRetVar(run.UniqueId.ToString());
		}
	}
	/// <summary>
	/// Returns the instance taken from paramStack, the stack the call's arguments are evaluated on,
	/// which may differ from stack.Spk.
	/// </summary>
	public class USpkFuncCodeSpkGetCurrent : IUFunction
	{
		public USpkFuncCodeSpkGetCurrent()
		{
		}

		public string FunctionName
		{
			get
			{
				return "codespkgetcurrent";
			}
		}
		public bool IsFunction
		{
			get
			{
				return true;
			}
		}
		public USpkFunctionArgs FunctionArgs
		{
			get
			{
				return new USpkFunctionArgs();
			}
		}
		public UFunctionFlags FunctionFlags
		{
			get
			{
				return UFunctionFlags.None;
			}
		}
		public bool IsFunctionDisposed { get; set; }
		public void FunctionDispose()
		{
			if (IsFunctionDisposed)
			{
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			if (args.Count != 0)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, this.FunctionName + "() requires 0 params");
				stack.ResetRetVar();
				return;
			}

			USpk spk = paramStack.Spk;
			stack.SetRetVar(spk, true);
		}
	}
	/// <summary>
	/// Creates a new interpreter instance and returns it as an object value; codeexec accepts one
	/// as its third argument and runs code in it.
	/// </summary>
	public class USpkFuncCodeSpkNew : IUFunction
	{
		public USpkFuncCodeSpkNew()
		{
		}

		public string FunctionName
		{
			get
			{
				return "codespknew";
			}
		}
		public bool IsFunction
		{
			get
			{
				return true;
			}
		}
		public USpkFunctionArgs FunctionArgs
		{
			get
			{
				return new USpkFunctionArgs();
			}
		}
		public UFunctionFlags FunctionFlags
		{
			get
			{
				return UFunctionFlags.None;
			}
		}
		public bool IsFunctionDisposed { get; set; }
		public void FunctionDispose()
		{
			if (IsFunctionDisposed)
			{
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			if (args.Count != 0)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, this.FunctionName + "() requires 0 params");
				stack.ResetRetVar();
				return;
			}
			USpk run = new USpk();
			stack.SetRetVar(run, true);
		}
	}
	public class USpkFuncCodeExec : IUFunction
	{
		public USpkFuncCodeExec()
		{
		}

		public string FunctionName
		{
			get
			{
				return "codeexec";
			}
		}
		public bool IsFunction
		{
			get
			{
				return true;
			}
		}
		public USpkFunctionArgs FunctionArgs
		{
			get
			{
				return new USpkFunctionArgs();
			}
		}
		public UFunctionFlags FunctionFlags
		{
			get
			{
				return UFunctionFlags.None;
			}
		}
		public bool IsFunctionDisposed { get; set; }
		public void FunctionDispose()
		{
			if (IsFunctionDisposed)
			{
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			if (args.Count != 1 && args.Count != 2 && args.Count != 3)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, this.FunctionName + "() requires 1, 2 or 3 params");
				stack.ResetRetVar();
				return;
			}
			USv src = args[0].GetSv(paramStack);
			// When a third argument holds an interpreter instance, code runs in that instance and
			// the NewInstance flag is ignored further down.
			USpk cache = args.Count >= 3 ? args[2].GetSv(paramStack).GetObject<USpk>() : null;
			bool temporary = cache != null;

			USpkComputableList lst = null;
			switch (src.Type)
			{
				// The return value is reset first, so if the decoded list turns out empty the
				// function ends with no result; a leading "SpkA" tag means an array was packed in,
				// and it is unserialized into the global @elements before the rest of the buffer
				// is used as the encoded list.
				case USvType.Binary:
					{
						stack.ResetRetVar();

						var tmp = src.ToBinary().Data;
						using (var buff = new UByteBuffer(tmp))
						{
							// CanReadBt guards the tag read, so a buffer too short for the tag is
							// decoded whole as a plain encoded list.
							if (buff.CanReadBt() && buff.ReadBt() == "SpkA")
							{
								var arrTmp = buff.ReadOctets();
								var arr = UAv.UnserializeOctets(arrTmp, stack);
								UVariableTable.SetSvGlobalRef("@elements", new USv(arr), stack);
								tmp = buff.ReadPBinaryN();
							}
						}

						lst = USpkComputableList.FromBinaryEnc(tmp);
					}
					break;
				// An object value holding a computable list is used as is; any other object falls
				// through to the default branch and is parsed as text.
				case USvType.Object:
					{
						lst = src.GetObject<USpkComputableList>();
						if (lst != null)
							break;
					}
					goto default;
				default:
					{
						UParserReturn<USpkDecls> r;
						string err;
						r = stack.Spk.Parser.Parse<USpkDecls>("(CodeExec)", src.ToString(), false, out err);
						if (r == null || err != null)
						{
							// On a parse failure the return value is set to false before
							// ThrowParseException reports the parser's message.
							stack.SetRetVar(false);
							stack.Spk.ThrowParseException(this.FunctionName + "() Failed to parse source:\n" + err);
							return;
						}
						lst = r.ComputableList;
					}
					break;
			}

			// An empty or null list ends here with a reset return value, before any flag is read.
			if (lst == null || lst.Count <= 0)
			{
				stack.ResetRetVar();
				return;
			}

			// The second argument is read as a bitmask; for example CreateNewStack together with
			// NewInstance runs the code on a child stack inside a fresh interpreter, and both are
			// disposed once it finishes.
			var flags = (UCodeExecFlags)(args.Count >= 2 ? args[1].GetSv(paramStack).ToUInt32() : 0);
			bool newStack = UEnumUtils.HasFlag(flags, UCodeExecFlags.CreateNewStack);
			bool doNotAdd = UEnumUtils.HasFlag(flags, UCodeExecFlags.DoNotAddTokens);
			bool doNotExec = UEnumUtils.HasFlag(flags, UCodeExecFlags.DoNotExecute);
			bool doNotRemove = UEnumUtils.HasFlag(flags, UCodeExecFlags.DoNotRemoveTokens);
			bool newInst = UEnumUtils.HasFlag(flags, UCodeExecFlags.NewInstance);

			if (temporary)
			{
				newInst = false;
			}

			// A new stack is built from paramStack; without CreateNewStack the code runs directly
			// on paramStack and can see and change its state.
			var s = newStack ? new UStack(paramStack) : paramStack;
			USpk old = null;
			// The previous instance is kept in old so it can be put back after the run.
			if (newInst)
			{
				old = s.Spk;
				var spk = new USpk();
				s.SetSpk(spk);
			}

			if (temporary)
			{
				old = s.Spk;
				s.SetSpk(cache);
			}

			// Adding, executing and removing all work on s.Spk, so after a swap they act on the
			// fresh or cached instance, not the caller's; each step can be skipped by its flag.
			if (!doNotAdd)
			{
				s.Spk.AddTokens(lst, s);
			}
			if (!doNotExec)
			{
				s.Spk.Execute(s, lst);
			}
			if (!doNotRemove)
			{
				s.Spk.DelTokens(lst, s);
			}

			// The result is copied to the caller's stack and cleared on s before any instance is
			// restored or the stack disposed, so it survives the cleanup.
			stack.SetRetVar(s.GetRetVar());
			s.ResetRetVar();

			// A fresh instance is disposed and the previous one restored; a cached instance is
			// only swapped back, not disposed, so it can be passed to later calls.
			if (newInst)
			{
				var spk = s.Spk;
				spk.Dispose();
				s.SetSpk(old);
			}

			if (temporary)
			{
				s.SetSpk(old);
			}

			// Only a stack made by this call is disposed; paramStack is left alone.
			if (newStack)
			{
				s.Dispose();
			}
		}
	}
	/// <summary>
	/// Parses source and returns it compiled to a binary string that codeexec accepts; a second
	/// argument can also pack an array in, or ask for the parsed list object instead.
	/// </summary>
	public class USpkFuncCodeCompile : IUFunction
	{
		public USpkFuncCodeCompile()
		{
		}

		public string FunctionName
		{
			get
			{
				return "codecompile";
			}
		}
		public bool IsFunction
		{
			get
			{
				return true;
			}
		}
		public USpkFunctionArgs FunctionArgs
		{
			get
			{
				return new USpkFunctionArgs();
			}
		}
		public UFunctionFlags FunctionFlags
		{
			get
			{
				return UFunctionFlags.None;
			}
		}
		public bool IsFunctionDisposed { get; set; }
		public void FunctionDispose()
		{
			if (IsFunctionDisposed)
			{
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			if (args.Count != 1 && args.Count != 2)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, this.FunctionName + "() requires 1 or 2 params");
				stack.ResetRetVar();
				return;
			}

			USv src = args[0].GetSv(paramStack);

			UParserReturn<USpkDecls> r;
			string err;
			// A parse failure sets false and raises the parse exception, the same as codeexec's
			// text path.
			r = stack.Spk.Parser.Parse<USpkDecls>("(CodeCompile)", (string)src, false, out err);
			if (r == null || err != null)
			{
				stack.SetRetVar(false);
				stack.Spk.ThrowParseException(this.FunctionName + "() Failed to parse source:\n" + err);
				return;
			}

			var ret = r.ComputableList.ToBinaryEnc();
			if (args.Count >= 2)
			{
				USv arr = args[1].GetSv(paramStack);
				// An array second argument produces the "SpkA" package: tag, serialized array,
				// then the encoded list; codeexec unpacks it and sets @elements to that array.
				if (arr.Type == USvType.Array)
				{
					var arrTmp = arr.GetArray().SerializeOctets(stack);
					using (var buff = new UByteBuffer())
					{
						buff.AppendTb("SpkA");
						buff.AppendOctets(arrTmp);
						buff.AppendPBinaryN(ret);
						// The buffer is rewound so ReadAll returns everything written from its
						// start.
						buff.Rewind();
						stack.SetRetVar(new UByteString(buff.ReadAll(), true));
					}
					return;
				}

				// A non-array second argument that is truthy returns the parsed computable list
				// itself as an object, which codeexec runs without parsing again; a false value
				// falls through to the plain binary result.
				bool doObj = arr.ToBool();
				if (doObj)
				{
					stack.SetRetVar(r.ComputableList, true);
					return;
				}
			}

			stack.SetRetVar(new UByteString(ret, true));
		}
	}
}
namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LClass
{
	/// <summary>
	/// Looks a class up by name and returns an array of the keys of its static variable table; an
	/// unknown class raises FunctionWrongParamType.
	/// </summary>
	public class USpkFuncGetStaticClassVarList : IUFunction
	{
		public USpkFuncGetStaticClassVarList()
		{
		}

		public string FunctionName
		{
			get
			{
				return "getstaticclassvarlist";
			}
		}
		public bool IsFunction
		{
			get
			{
				return true;
			}
		}
		public USpkFunctionArgs FunctionArgs
		{
			get
			{
				return new USpkFunctionArgs();
			}
		}
		public UFunctionFlags FunctionFlags
		{
			get
			{
				return UFunctionFlags.None;
			}
		}
		public bool IsFunctionDisposed { get; set; }
		public void FunctionDispose()
		{
			if (IsFunctionDisposed)
			{
				return;
			}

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
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", this.FunctionName);
				stack.ResetRetVar();
				return;
			}

			string className = args[0].GetSv(paramStack).ToStringLc();
			USpkClass klass = stack.Spk.FindClass(className, stack);
			if (klass == null)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() could not find the class %s", this.FunctionName, className);
				stack.ResetRetVar();
				return;
			}

			var ret = new UAv();
			foreach (var x in klass.StaticVars.GetHash())
			{
				ret.Push(x.Key);
			}

			stack.SetRetVar(ret);
		}
	}
}
