/*
 * Like the serializable form, except that writing returns a compound instead of filling one.
 */
using Sputnik.LNbt;

namespace Sputnik.LInterfaces {
	public interface IUNbtSerialize {

		NbtTagCompound WriteToNbt();

		void ReadFromNbt(NbtTagCompound nbt);
	}
}
