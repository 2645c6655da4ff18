/*
 * Lets an object take over assignments, receiving the operation kind, the value and the stack.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using System;
using System.Runtime.InteropServices;

namespace Sputnik.LInterfaces {
	[ComVisible(true)]
	public interface IUOpAssignHandler {
		Boolean HandlesOpAssign();

		void HandleAssign(UOperationType op, USv value, UStack stack);
	}
}
