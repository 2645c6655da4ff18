/*
 * Iterator contract: key, validity, advance and rewind; IteratorToArray defaults to rewind true
 * and useKeys false.
 */
using Sputnik.LEngine;
using System;
using System.Runtime.InteropServices;

namespace Sputnik.LInterfaces {
	[ComVisible(true)]
	public interface IUIterator {
		Boolean IsIterator();

		USv IteratorKey();

		Boolean IteratorValid();

		USv IteratorNext();

		void IteratorRewind();

		UAv IteratorToArray(Boolean rewind = true, Boolean useKeys = false);
	}
}
