/*
 * Lets an object apply an operation with a value, with a modifySelf flag passed along.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using System;
using System.Runtime.InteropServices;

namespace Sputnik.LInterfaces {
	[ComVisible(true)]
	public interface IUOperable {
		Boolean IsOperable(UOperationType opType);

		USv Operate(UOperationType opType, USv value, Boolean modifySelf);
	}
}
