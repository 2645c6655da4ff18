/*
 * Lets an object overload chosen operation kinds and return the result for a given value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using System;
using System.Runtime.InteropServices;

namespace Sputnik.LInterfaces {
	[ComVisible(true)]
	public interface IUOverloadable {
		Boolean IsOverloaded(UOperationType type);

		USv HandleOverload(UOperationType type, USv value);
	}
}
