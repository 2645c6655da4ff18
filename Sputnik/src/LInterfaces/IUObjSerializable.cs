/*
 * Turns an object into a string and back with the help of a stack, and names the serialized form.
 */
using Sputnik.LEngine;
using System;
using System.Runtime.InteropServices;

namespace Sputnik.LInterfaces {
	[ComVisible(true)]
	public interface IUObjSerializable {
		String SerializableNameObj();

		String SerializeObj(UStack stack);

		void UnserializeObj(String data, UStack stack);
	}
}
