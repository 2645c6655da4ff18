/*
 * Contract for a callable: a name, argument list and flags, a disposed flag with its dispose
 * method, default-argument lookup by index, and execution with arguments, a parameter stack and a
 * stack.
 */
using Sputnik.UParser.LSpk;
using Sputnik.LEngine;
using Sputnik.LEnums;
using System;
using System.Runtime.InteropServices;

namespace Sputnik.LInterfaces {
	[ComVisible(true)]
	public interface IUFunction {
		String FunctionName { get; }

		Boolean IsFunction { get; }

		USpkFunctionArgs FunctionArgs { get; }

		UFunctionFlags FunctionFlags { get; }

		Boolean IsFunctionDisposed { get; set; }

		void FunctionDispose();

		USv FunctionGetDefaultArg(Int32 index, UStack paramStack, UStack stack);

		void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack);
	}
}
