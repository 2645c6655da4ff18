/*
 * Extra data on an item stack, which can be cloned, exchanged as NBT, and turned into bytes under
 * a serialize name and back.
 */
using Sputnik.LNbt;

namespace SputnikGame.LInterfaces;

public interface IItemStackTag
{
	IItemStackTag     CloneStackTag();
	void              SetStackTagNbt(NbtTagCompound tag);
	NbtTagCompound    GetStackTagNbt();
	string            GetTagSerializeName();
	byte[]            GetTagSerializeData();
	void              UnserializeTagData(byte[] data);
}
