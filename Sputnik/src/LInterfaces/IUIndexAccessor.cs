/*
 * Integer index access that reads and writes from the start or counts back from the end, behind an
 * availability check.
 */
using Sputnik.LEngine;
using System;
using System.Runtime.InteropServices;

namespace Sputnik.LInterfaces {
	[ComVisible(true)]
	public interface IUIndexAccessor {
		Boolean HasIndexAccessor();

		void SetIndex(Int32 index, USv value);

		USv GetIndex(Int32 index);

		void SetIndexFromEnd(Int32 index, USv value);

		USv GetIndexFromEnd(Int32 index);
	}
}
