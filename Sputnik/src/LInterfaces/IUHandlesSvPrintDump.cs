/*
 * The same pair as plain printing, applied to the dump form of output instead.
 */
using Sputnik.LEngine;
using System;
using System.Runtime.InteropServices;

namespace Sputnik.LInterfaces {
	[ComVisible(true)]
	public interface IUHandlesSvPrintDump {
		Boolean HandlesSvPrintDump();

		void HandleSvPrintDump(USvPrinter printer);
	}
}
