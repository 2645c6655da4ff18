/*
 * Lets an object state which comparison kinds it handles and return each result as a value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using System;
using System.Runtime.InteropServices;

namespace Sputnik.LInterfaces {
	[ComVisible(true)]
	public interface IUComparable {
		Boolean IsComparable(UCompareType type);

		USv Compare(UCompareType type, USv sv);
	}
}
