/*
 * Lets an object state whether it prints itself and write its output through a printer.
 */
using Sputnik.LEngine;
using System;
using System.Runtime.InteropServices;

namespace Sputnik.LInterfaces {
	[ComVisible(true)]
	public interface IUHandlesSvPrint {
		Boolean HandlesSvPrint();

		void HandleSvPrint(USvPrinter printer);
	}
}
