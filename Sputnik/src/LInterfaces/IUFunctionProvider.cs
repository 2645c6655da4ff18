/*
 * Lets an object hold named functions that can be checked, added, removed, fetched by name or
 * listed in full.
 */
using System;
using System.Runtime.InteropServices;

namespace Sputnik.LInterfaces {
	[ComVisible(true)]
	public interface IUFunctionProvider {
		Boolean IsFunctionProvider();

		Boolean ProviderHasFunction(String name);

		Boolean ProviderAddFunction(String name, IUFunction func);

		Boolean ProviderDelFunction(String name);

		IUFunction ProviderGetFunction(String name);

		IUFunction[] ProviderGetFunctions();
	}
}
