/*
 * A disposable object that also exposes a settable flag recording its disposal.
 */
using System;
using System.Runtime.InteropServices;

namespace Sputnik.LInterfaces {
	[ComVisible(true)]
	public interface IUDisposable : IDisposable {
		Boolean IsDisposed { get; set; }
	}
}
