/*
 * Contract for script class instances: an id and name, inheritance lookup, an attached stack, and
 * locals read or written whole or by name (optionally with an operation kind), plus sleep and wake
 * calls that take a stack.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using System;
using System.Runtime.InteropServices;

namespace Sputnik.LInterfaces {
	[ComVisible(true)]
	public interface IUClass {
		Boolean IsClass();

		UInt64 GetClassId();

		string GetClassName();

		Boolean HasInheritedClass(string name);

		UAv GetClassInherited();

		UStack GetStack();

		Boolean SetStack(UStack stack);

		UAv GetLocals();

		Boolean SetLocals(UAv locals);

		USv GetLocalVar(string name);

		Boolean SetLocalVar(string name, USv value);

		Boolean SetLocalVar(string name, USv value, UOperationType op);

		void ClassSleep(UStack stack);

		void ClassWakeUp(UStack stack);
	}
}
