/*
 * Implements createparser, which builds a UParserSpk from a name, a grammar source, a rule array
 * and an optional trim-rule array, and returns it wrapped as an object value. A string grammar is
 * compiled as grammar text. Binary data is taken as already compiled tables. Otherwise a file
 * reference is used: a .grm file is compiled and a .cgt file is read raw. Failures and warnings
 * are collected from the GOLD builder log; a failure raises a parse error, and warnings are
 * printed to the console. The parser then goes through CreateSource, CompileParser and LoadParser
 * in order, stopping at the first step that fails.
 */
using GOLDBuilder.LUtils;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;
using Sputnik.LString;
using System;
using System.Linq;

namespace Sputnik.UParser.LSpk.LFunctions.LParser
{
	public class USpkFuncCreateParser : IUFunction
	{
		public USpkFuncCreateParser()
		{
		}

		public string FunctionName { get => "createparser"; }
		public bool IsFunction { get => true; }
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
			if (IsFunctionDisposed) return;
			IsFunctionDisposed = true;
		}
		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			return new USv();
		}
		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			// Three or four arguments are accepted. In this check the error is raised before the
			// return value is reset.
			if (args.Count != 3 && args.Count != 4) { stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 3 or 4 params", FunctionName); stack.ResetRetVar(); return; }
			string str = args[0].GetSv(paramStack).ToString();
			// The grammar argument is checked by its token kind before it is evaluated. It must be
			// a variable or class reference; any other kind is rejected.
			if (args[1].Type != EUToken.VariableRef && args[1].Type != EUToken.ClassRef)
			{
				stack.ResetRetVar();
				stack.Handler.ThrowException(UError.FunctionWrongParamType, FunctionName + "() wrong type of param for function");
				return;
			}
			USv s = args[1].GetSv(paramStack);
			USv r = args[2].GetSv(paramStack);
			if (r.Type != USvType.Array)
			{
				stack.ResetRetVar();
				stack.Handler.ThrowException(UError.FunctionWrongParamType, FunctionName + "() rule set must be an array");
				return;
			}

			UAv rules = r.GetArray();
			UAv trimrules = null;
			// trimrules stays null when only three arguments are given. When a fourth is given, it
			// must be a non-empty array.
			if (args.Count >= 4)
			{
				USv t = args[3].GetSv(paramStack);
				if (t.Type != USvType.Array)
				{
					stack.ResetRetVar();
					stack.Handler.ThrowException(UError.FunctionWrongParamType, FunctionName + "() trim rules param must be an array with at least 1 element");
					return;
				}
				if (t.GetArray().Count <= 0)
				{
					stack.ResetRetVar();
					stack.Handler.ThrowException(UError.FunctionWrongParamType, FunctionName + "() trim rules param must be an array with at least 1 element");
					return;
				}
				trimrules = t.GetArray();
			}
			byte[] arr = null;
			bool fail = false, warning = false;
			if (s.Type == USvType.String)
			{
				string str2 = s.ToString();
				// CompileGrammar reports through the ref flags. Only this branch and the .grm file
				// branch can set fail or warning.
				arr = str2.CompileGrammar(ref fail, ref warning);
			}
			else if (s.Type == USvType.Binary)
			{
				arr = s.ToBinary().Data;
			}
			else
			{
				UFileRef ofile = s.GetFile();
				// A null, disposed or non-file reference leaves arr null, which the null check
				// below reports as "unable to compile".
				if (ofile != null && !ofile.IsDisposed && ofile.IsFile())
				{
					// The extension is upper-cased before comparing, so .grm and .GRM both match.
					// Any other extension leaves arr null.
					if (ofile.GetExtension().ToUpper() == ".GRM")
					{
						string str2 = ofile.ReadAllText();
						arr = str2.CompileGrammar(ref fail, ref warning);
					}
					if (ofile.GetExtension().ToUpper() == ".CGT")
					{
						arr = ofile.ReadAllBytes();
					}
				}
			}

			if (fail || warning)
			{
				using (UStringBuilder sb = new UStringBuilder())
				{
					// The messages come from the builder's static Log, not from CompileGrammar's
					// return value. Only Critical and Warning items are copied.
					for (int i = 0; i < GOLDBuilder.LBuild.Builder.Log.Count(); i++)
					{
						GOLDBuilder.LClasses.SysLogItem item = GOLDBuilder.LBuild.Builder.Log[i];
						if (item.Alert == GOLDBuilder.LEnums.SysLogAlert.Critical)
						{
							sb.AppendLine("Critical: " + item.Title);
						}
						if (item.Alert == GOLDBuilder.LEnums.SysLogAlert.Warning)
						{
							sb.AppendLine("Warning: " + item.Title);
						}
					}
					// A failure aborts with the collected messages. Warnings alone are printed,
					// and construction continues.
					if (fail)
					{
						stack.ResetRetVar();
						stack.Handler.ThrowException(UError.ParseError, FunctionName + "() failed to parse grammar:\n" + sb?.ToString());
						return;
					}
					else
					{
						Console.WriteLine(sb.ToString());
					}
				}
			}


			// This catches unsupported argument types and files whose extension matched neither
			// branch.
			if (arr == null)
			{
				stack.ResetRetVar();
				stack.Handler.ThrowException(UError.ParseError, FunctionName + "() unable to compile the grammar");
				return;
			}

			// Each of the following steps depends on the one before it, and each reports its
			// problem through parser.ErrorStr.
			UParserSpk parser = new UParserSpk(str, rules, trimrules, arr);
			if (!parser.CreateSource(stack))
			{
				stack.ResetRetVar();
				stack.Handler.ThrowException(UError.ParseError, FunctionName + "() failed to create source: " + parser.ErrorStr);
				return;
			}
			if (!parser.CompileParser())
			{
				stack.ResetRetVar();
				stack.Handler.ThrowException(UError.ParseError, FunctionName + "() failed to compile: " + parser.ErrorStr);
				return;
			}
			if (!parser.LoadParser())
			{
				stack.ResetRetVar();
				stack.Handler.ThrowException(UError.ParseError, FunctionName + "() failed to generate parser: " + parser.ErrorStr);
				return;
			}
			// A successful LoadParser is not enough on its own. MyParser is also required to be
			// non-null, because parse() calls MyParser.Execute directly.
			if (parser.MyParser == null)
			{
				stack.ResetRetVar();
				stack.Handler.ThrowException(UError.ParseError, FunctionName + "() failed to create parser: " + parser.ErrorStr);
				return;
			}

			// Wrapped as an object value so parse() gets the parser back with GetObject.
			stack.SetRetVar(parser, true);
		}
	}
}
