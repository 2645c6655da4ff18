/*
 * Writes an object into a given NBT compound and reads it back from one.
 */
using Sputnik.LNbt;

namespace Sputnik.LInterfaces {
	public interface IUNbtSerializable {

		void WriteToNbt(NbtTagCompound nbt);

		void ReadFromNbt(NbtTagCompound nbt);
	}
}
