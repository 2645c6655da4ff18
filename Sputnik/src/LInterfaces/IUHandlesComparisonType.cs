/*
 * Lets an object choose which value type to compare as, given the other operand.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using System;
using System.Runtime.InteropServices;

namespace Sputnik.LInterfaces {
	[ComVisible(true)]
	public interface IUHandlesComparisonType {
		Boolean DoesHandleComparisionType();

		USvType GetComparisionType(USv against);
	}
}
