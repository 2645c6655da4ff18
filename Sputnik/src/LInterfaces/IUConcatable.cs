/*
 * Lets an object accept concatenation on either side, with separate checks for left and right.
 */
using Sputnik.LEngine;
using System;
using System.Runtime.InteropServices;

namespace Sputnik.LInterfaces {
	[ComVisible(true)]
	public interface IUConcatable {
		Boolean IsConcatableLeft();

		Boolean IsConcatableRight();

		void ConcatLeft(USv value);

		void ConcatRight(USv value);
	}
}
