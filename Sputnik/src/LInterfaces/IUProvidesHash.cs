/*
 * Supplies a 32-bit and a 64-bit hash of an object.
 */
using System;

namespace Sputnik.LInterfaces {
	public interface IUProvidesHash {
		UInt32 GetHash32();

		UInt64 GetHash64();
	}
}
