/*
 * Implements createparsercgt, which turns a grammar source into compiled grammar tables and
 * returns them as a binary value without building a parser. The single argument is handled the
 * same way as createparser's grammar: a string is compiled, binary data passes through, and a .grm
 * or .cgt file is compiled or read as is. Failures and warnings are collected from the GOLD
 * builder's log. A failure raises a parse error, and warnings are printed while the result is
 * still returned. createparser accepts binary data as its grammar source, so this result can be
 * given to it.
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
	public class USpkFuncCreateParserCgt : IUFunction
	{
		public USpkFuncCreateParserCgt()
		{
		}

		public string FunctionName { get => "createparsercgt"; }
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
			// Only one argument is accepted; the error is raised and then the return value is
			// reset.
			if (args.Count != 1) { stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName); stack.ResetRetVar(); return; }

			USv sv = args[0].GetSv(paramStack);

			byte[] arr = null;
			bool failed = false, warnings = false;
			if (sv.Type == USvType.String)
			{
				string str = sv.ToString();
				// The ref flags can only be set by CompileGrammar, here or in the .grm branch.
				arr = str.CompileGrammar(ref failed, ref warnings);
			}
			else if (sv.Type == USvType.Binary)
			{
				arr = sv.ToBinary().Data;
			}
			else
			{
				UFileRef ofile = sv.GetFile();
				if (ofile != null && !ofile.IsDisposed && ofile.IsFile())
				{
					if (ofile.GetExtension().ToUpper() == ".GRM")
					{
						string str = ofile.ReadAllText();
						arr = str.CompileGrammar(ref failed, ref warnings);
					}
					// A .cgt file is treated as already compiled and its bytes are returned
					// unchanged.
					if (ofile.GetExtension().ToUpper() == ".CGT")
					{
						arr = ofile.ReadAllBytes();
					}
				}
			}

			if (failed || warnings)
			{
				using (UStringBuilder str = new UStringBuilder())
				{
					// The builder's static log is scanned, and only Critical and Warning entries
					// are kept.
					for (int i = 0; i < GOLDBuilder.LBuild.Builder.Log.Count(); i++)
					{
						GOLDBuilder.LClasses.SysLogItem item = GOLDBuilder.LBuild.Builder.Log[i];
						if (item.Alert == GOLDBuilder.LEnums.SysLogAlert.Critical)
						{
							str.AppendLine("Critical: " + item.Title);
						}
						if (item.Alert == GOLDBuilder.LEnums.SysLogAlert.Warning)
						{
							str.AppendLine("Warning: " + item.Title);
						}
					}
					if (failed)
					{
						stack.ResetRetVar();
						stack.Handler.ThrowException(UError.ParseError, FunctionName + "() failed to parse grammar:\n" + str?.ToString());
						return;
					}
					else {
						// With warnings only, the log goes to the console and execution continues
						// to return the tables.
						Console.WriteLine(str.ToString());
					}
				}
			}


			// This covers unsupported argument types and bad or unrecognised files, which all
			// leave arr null.
			if (arr == null)
			{
				stack.ResetRetVar();
				stack.Handler.ThrowException(UError.ParseError, FunctionName + "() unable to compile the grammar");
				return;
			}

			// The byte array is wrapped in a USv so the script receives a binary value.
			stack.SetRetVar(new USv(arr));
			return;


		}
	}
}
