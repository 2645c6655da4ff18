/*
 * Registers six one-argument string functions: lc, uc, ucfirst, uclast, ucwords and lines. Each
 * converts its single argument to a string with ToString and passes it to a UStringUtils helper.
 * The helper's result becomes the return value. Every function rejects any argument count other
 * than one with a parameter-count error and a cleared return value. lines is the only one that
 * returns an array instead of a string.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString {

	/// <summary>
	/// lc returns the result of UStringUtils.ToLower on the argument's string form. A non-string
	/// argument, such as a number, is converted with ToString first.
	/// </summary>
	public class USpkFuncLc : LInterfaces.IUFunction {
		public USpkFuncLc() {
		}

		public string FunctionName => "lc";
		public bool IsFunction => true;
		public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
		public LEnums.UFunctionFlags FunctionFlags => LEnums.UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose() {
			if (IsFunctionDisposed) {
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
			return new USv();
		}

		/// <summary>
		/// The argument is evaluated once and only its string form is used, so the caller's value
		/// itself is never changed.
		/// </summary>
		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
			if (args.Count != 1) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
				stack.ResetRetVar();
				return;
			}

			string str1 = args[0].GetSv(paramStack).ToString();

			stack.SetRetVar(UStringUtils.ToLower(str1), true);
		}
	}

	/// <summary>
	/// lines splits its argument with UStringUtils.GetLines and returns the pieces as a new array.
	/// </summary>
	public class USpkFuncLines : LInterfaces.IUFunction {
		public USpkFuncLines() {
		}

		public string FunctionName => "lines";
		public bool IsFunction => true;
		public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
		public LEnums.UFunctionFlags FunctionFlags => LEnums.UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose() {
			if (IsFunctionDisposed) {
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
			if (args.Count != 1) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
				stack.ResetRetVar();
				return;
			}

			// A fresh array is built on each call, so the result never shares storage with an
			// earlier call.
			UAv lines = new UAv();

			string str1 = args[0].GetSv(paramStack).ToString();

			foreach (string lin in UStringUtils.GetLines(str1)) {
				// Each piece is pushed as its own string value in the order GetLines yields it. An
				// input that yields no lines returns an empty array.
				lines.Push(new USv(lin, true));
			}

			stack.SetRetVar(lines);
		}
	}

	/// <summary>
	/// ucwords returns the result of UStringUtils.UppercaseWords on the argument's string form.
	/// </summary>
	public class USpkFuncUcWords : LInterfaces.IUFunction {
		public USpkFuncUcWords() {
		}

		public string FunctionName => "ucwords";
		public bool IsFunction => true;
		public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
		public LEnums.UFunctionFlags FunctionFlags => LEnums.UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose() {
			if (IsFunctionDisposed) {
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
			if (args.Count != 1) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
				stack.ResetRetVar();
				return;
			}

			string str1 = args[0].GetSv(paramStack).ToString();

			stack.SetRetVar(UStringUtils.UppercaseWords(str1), true);
		}
	}

	/// <summary>
	/// uclast returns the result of UStringUtils.UppercaseLast on the argument's string form.
	/// </summary>
	public class USpkFuncUcLast : LInterfaces.IUFunction {
		public USpkFuncUcLast() {
		}

		public string FunctionName => "uclast";
		public bool IsFunction => true;
		public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
		public LEnums.UFunctionFlags FunctionFlags => LEnums.UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose() {
			if (IsFunctionDisposed) {
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
			if (args.Count != 1) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
				stack.ResetRetVar();
				return;
			}

			string str1 = args[0].GetSv(paramStack).ToString();

			stack.SetRetVar(UStringUtils.UppercaseLast(str1), true);
		}
	}

	/// <summary>
	/// ucfirst returns the result of UStringUtils.UppercaseFirst on the argument's string form.
	/// </summary>
	public class USpkFuncUcFirst : LInterfaces.IUFunction {
		public USpkFuncUcFirst() {
		}

		public string FunctionName => "ucfirst";
		public bool IsFunction => true;
		public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
		public LEnums.UFunctionFlags FunctionFlags => LEnums.UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose() {
			if (IsFunctionDisposed) {
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
			if (args.Count != 1) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
				stack.ResetRetVar();
				return;
			}

			string str1 = args[0].GetSv(paramStack).ToString();

			stack.SetRetVar(UStringUtils.UppercaseFirst(str1), true);
		}
	}

	/// <summary>
	/// uc returns the result of UStringUtils.ToUpper on the argument's string form. It is the
	/// counterpart of lc and follows the same argument rule.
	/// </summary>
	public class USpkFuncUc : LInterfaces.IUFunction {
		public USpkFuncUc() {
		}

		public string FunctionName => "uc";
		public bool IsFunction => true;
		public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
		public LEnums.UFunctionFlags FunctionFlags => LEnums.UFunctionFlags.None;
		public bool IsFunctionDisposed { get; set; }

		public void FunctionDispose() {
			if (IsFunctionDisposed) {
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
			if (args.Count != 1) {
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
				stack.ResetRetVar();
				return;
			}

			string str1 = args[0].GetSv(paramStack).ToString();

			stack.SetRetVar(UStringUtils.ToUpper(str1), true);
		}
	}

}
