/*
 * Models a stack of game items or blocks as an id, a count, a long Metadata and an optional tag
 * that wraps an NBT compound. Most behaviour resolves ItemObj from the block registry, then the
 * item registry, on every access, and hands the work to that object along with this stack. For
 * block stacks, Metadata holds a packed UBlockInfo mask that BlockInfo casts back and checks
 * against UBlocks.BlockList. The copy constructors call CloneStackTag on the tag, and WriteToNbt
 * and ReadFromNbt store Id, Size, Meta and, when one exists, the tag as bytes.
 */
using SputnikGame.LInterfaces;
using SputnikGame.LWorld.LBlocks;
using Sputnik.LNbt;
using Sputnik.LGenerics;
using SputnikGame.LInventorySystem.LEnums;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LInventorySystem
{
	public class UItemStack : Sputnik.LInterfaces.IUNbtSerializable
	{
		public uint ItemId;
		/// <summary>
		/// Item count; the default constructor sets 0, SplitStack and DamageItem clamp it at 0, and
		/// ValidatedStack treats 0 or less as no stack.
		/// </summary>
		public long StackSize;
		/// <summary>
		/// Holds damage for item stacks, with ItemDamage as an alias, and the packed UBlockInfo
		/// mask for block stacks, which BlockInfo casts back.
		/// </summary>
		public long Metadata;
		public IItemStackTag Tag;




		/// <summary>
		/// This getter has a side effect: when no tag exists it creates and stores a default one,
		/// so reading it makes HasTag true.
		/// </summary>
		public IItemStackTag TagForced
		{
			get
			{
				if(HasTag)
					return Tag;
				Tag = new UItemStackTagDefault();
				return Tag;
			}
		}
		public bool HasTag => Tag != null;

		public bool HasMetadata => Metadata != 0;

		/// <summary>
		/// Reports Block only when the id is a registered block and its decoded info is valid;
		/// every other id, including unknown ones, reports Item.
		/// </summary>
		public UStackType Type
		{
			get
			{
				if(IsBlock)
					return UStackType.Block;
				return UStackType.Item;
			}
		}

		public bool IsTool => IsItemOnly && ItemObj.IsTool;

		public bool IsItem => ItemObj != null;

		/// <summary>
		/// True only for ids in the item registry; IsItem is wider because ItemObj also resolves
		/// blocks.
		/// </summary>
		public bool IsItemOnly => UItems.HasItem(ItemId);

		public bool IsBlock => UBlocks.HasBlock(ItemId) && BlockInfo.IsValid;

		/// <summary>
		/// The block registry is searched first, so an id present in both registries resolves to
		/// the block; each access repeats the lookup, which is why several members copy it into a
		/// local.
		/// </summary>
		public UItem ItemObj => UBlocks.FindBlock(ItemId) ?? UItems.FindItem(ItemId);

		public UBlock BlockObj => this.BlockInfo.GetBlock();

		/// <summary>
		/// The block id comes from the decoded Metadata, not from ItemId; an unresolved ItemId or a
		/// decoded id missing from BlockList both give UBlocks.Error.BlockInfo.
		/// </summary>
		public UBlockInfo BlockInfo
		{
			get
			{
				var item = ItemObj;
				if (item == null)
					return UBlocks.Error.BlockInfo;
				var blockInfo = (UBlockInfo)Metadata;
				if (!UBlocks.BlockList.ContainsKey(blockInfo.Id))
					return UBlocks.Error.BlockInfo;
				return blockInfo;
			}
		}

		public UBlockMeta BlockMeta => this.BlockInfo.BlockMeta;

		/// <summary>
		/// A stack needs a maximum size above 1 and, if damageable, zero damage; a damaged item
		/// with a maximum of 64 therefore does not stack.
		/// </summary>
		public bool IsStackable => MaxStackSize > 1 && (!IsDamageable || (IsDamageable && !IsItemDamaged));

		public bool IsItemDamaged => IsItem && IsDamageable && Metadata > 0;

		public long ItemDamage
		{
			get => Metadata;
			set => Metadata = value;
		}

		/// <summary>
		/// All three checks give false when the id resolves to no object.
		/// </summary>
		public bool IsDamageable => IsItem ? (ItemObj?.IsDamageable(this) ?? false) : false;

		public bool IsInvincible => IsItem ? (ItemObj?.IsInvincible(this) ?? false) : false;

		public bool IsRepairable => IsItem ? (ItemObj?.IsRepairable(this) ?? false) : false;

		public UItemStack Clone => new UItemStack(this);

		/// <summary>
		/// Ids that resolve to nothing fall back to UGameConstants.DefaultInventorySlotSize.
		/// </summary>
		public long MaxStackSize => this.ItemObj != null ? this.ItemObj.GetMaxStackSize(this) : UGameConstants.DefaultInventorySlotSize;

		public long MaxDamage => ItemObj?.GetMaxDamage(this) ?? 0;

		/// <summary>
		/// Produces a tagless stack of count 1 reset to registry defaults: item stacks drop their
		/// metadata, and block stacks take the registered block's default info mask, or 0 when the
		/// id is not in BlockList.
		/// </summary>
		public UItemStack BaseStack
		{
			get
			{
				var copyStack = this.Clone;
				copyStack.Tag = null;
				// Type is read on the copy before its metadata changes, so the original metadata
				// still decides Item or Block.
				switch (copyStack.Type)
				{
					case UStackType.Item:
						copyStack.Metadata = 0;
						break;
					case UStackType.Block:
						if (UBlocks.BlockList.TryGetValue(ItemId, out var block))
							copyStack.Metadata = (long)block.BlockInfo.Mask;
						else
							copyStack.Metadata = 0;
						break;
				}
				copyStack.StackSize = 1;
				return copyStack;
			}
		}

		/// <summary>
		/// Returns this same instance, not a copy, when it is valid; with MaxDamage 100, a damage
		/// of 100 passes and 101 returns null.
		/// </summary>
		public UItemStack ValidatedStack
		{
			get
			{
				if (IsDamageable && ItemDamage > MaxDamage)
					return null;
				if (StackSize <= 0)
					return null;
				return this;
			}
		}

		/// <summary>
		/// Unlike BaseStack, this keeps metadata and a cloned tag and only sets the count to 1.
		/// </summary>
		public UItemStack NormalizedStack => new UItemStack(this) { StackSize = 1 };

		public UItemStack()
		{
			this.ItemId = 0;
			this.StackSize = 0;
			this.Metadata = 0;
			this.Tag = null;
		}

		public UItemStack(UItem item)
		{
			this.ItemId = item.Id;
			this.StackSize = 1;
			this.Metadata = 0;
			this.Tag = null;
		}

		public UItemStack(UItem item, long stackSize)
		{
			this.ItemId = item.Id;
			this.StackSize = stackSize;
			this.Metadata = 0;
			this.Tag = null;
		}

		public UItemStack(UItem item, long stackSize, long metadata)
		{
			this.ItemId = item.Id;
			this.StackSize = stackSize;
			this.Metadata = metadata;
			this.Tag = null;
		}

		public UItemStack(uint itemId)
		{
			this.ItemId = itemId;
			this.StackSize = 1;
			this.Metadata = 0;
			this.Tag = null;
		}

		public UItemStack(uint itemId, long stackSize)
		{
			this.ItemId = itemId;
			this.StackSize = stackSize;
			this.Metadata = 0;
			this.Tag = null;
		}

		public UItemStack(uint itemId, long stackSize, long metadata)
		{
			this.ItemId = itemId;
			this.StackSize = stackSize;
			this.Metadata = metadata;
			this.Tag = null;
		}

		public UItemStack(UItemStack stack)
		{
			this.ItemId = stack.ItemId;
			this.StackSize = stack.StackSize;
			this.Metadata = stack.Metadata;
			this.Tag = stack.HasTag ? stack.Tag.CloneStackTag() : null;
		}

		public UItemStack(UItemStack stack, long stackSize)
		{
			this.ItemId = stack.ItemId;
			this.StackSize = stackSize;
			this.Metadata = stack.Metadata;
			this.Tag = stack.HasTag ? stack.Tag.CloneStackTag() : null;
		}

		public UItemStack(UBlock block)
		{
			this.ItemId = block.Id;
			this.StackSize = 1;
			this.Metadata = (long)block.BlockInfo.Mask;
			this.Tag = null;
		}

		public UItemStack(UBlock block, long stackSize)
		{
			this.ItemId = block.Id;
			this.StackSize = stackSize;
			this.Metadata = (long)block.BlockInfo.Mask;
			this.Tag = null;
		}

		/// <summary>
		/// The given meta replaces the meta part of the block's info before that info is packed
		/// into Metadata.
		/// </summary>
		public UItemStack(UBlock block, long stackSize, uint metadata)
		{
			this.ItemId = block.Id;
			this.StackSize = stackSize;
			this.Tag = null;
			var blockInfo = block.BlockInfo;
			blockInfo.Meta = metadata;
			this.Metadata = (long)blockInfo.Mask;
		}

		public UItemStack(UBlockInfo blockInfo)
		{
			this.ItemId = blockInfo.Id;
			this.StackSize = 1;
			this.Metadata = (long)blockInfo.Mask;
			this.Tag = null;
		}

		public UItemStack(UBlockInfo blockInfo, long stackSize)
		{
			this.ItemId = blockInfo.Id;
			this.StackSize = stackSize;
			this.Metadata = (long)blockInfo.Mask;
			this.Tag = null;
		}

		public UItemStack(UBlockInfo blockInfo, long stackSize, uint metadata)
		{
			this.ItemId = blockInfo.Id;
			this.StackSize = stackSize;
			this.Tag = null;
			// Meta is set on blockInfo.Copy, not on the argument itself.
			var infoCopy = blockInfo.Copy;
			infoCopy.Meta = metadata;
			this.Metadata = (long)infoCopy.Mask;
		}

		/// <summary>
		/// Keeps id, metadata and a cloned tag; the int count widens to long.
		/// </summary>
		public UItemStack CopyStack(int stackSize)
		{
			var result = this.Clone;
			result.StackSize = stackSize;
			return result;
		}

		public UItemStack CopyStack(int stackSize, bool cutTag)
		{
			var result = this.Clone;
			result.StackSize = stackSize;
			if(cutTag)
				result.Tag = null;
			return result;
		}

		/// <summary>
		/// The new stack gets exactly size items and this stack loses them: splitting 3 from 10
		/// leaves 7 here, and splitting 10 from 4 leaves 0 here after the clamp, while the result
		/// still holds 10.
		/// </summary>
		public UItemStack SplitStack(long size)
		{
			UItemStack stack = new UItemStack(this.ItemId, size, Metadata);
			if (Tag != null)
			{
				stack.Tag = this.Tag.CloneStackTag();
			}
			this.StackSize -= size;
			if (StackSize < 0)
				StackSize = 0;
			return stack;
		}

		/// <summary>
		/// Ignores count and tag; a null argument gives false.
		/// </summary>
		public bool IsItemEqual(UItemStack stack) => stack == null ? false : this.ItemId == stack.ItemId && this.Metadata == stack.Metadata;

		/// <summary>
		/// The tag part holds when both tags are null, or when this tag is set and Equals the
		/// other's; the argument must not be null, and the static IsItemStacksEqual handles nulls.
		/// </summary>
		public bool IsItemStackEqual(UItemStack stack) => StackSize == stack.StackSize && ItemId == stack.ItemId && Metadata == stack.Metadata && ((Tag != null || stack.Tag == null) && (Tag == null || Tag.Equals(stack.Tag)));

		public static bool IsItemStacksEqual(UItemStack first, UItemStack second) => (first == null && second == null) || (first != null && second != null && first.IsItemStackEqual(second));

		/// <summary>
		/// Compares only the tags; two null stacks count as equal.
		/// </summary>
		public static bool IsItemStackTagsEqual(UItemStack first, UItemStack second) => (first == null && second == null) || (first != null && second != null && ( (first.Tag != null || second.Tag == null) && (first.Tag == null || first.Tag.Equals(second.Tag))));

		/// <summary>
		/// Compares the runtime classes of the resolved objects, so two different ids built on the
		/// same class compare equal.
		/// </summary>
		public bool IsItemObjectTypeEqual(UItemStack stack)
		{
			if (stack == null)
				return false;
			if (this.Type != stack.Type)
				return false;
			switch (this.Type)
			{
				case UStackType.Item:
					return this.ItemObj?.GetType() == stack.ItemObj?.GetType();
				case UStackType.Block:
					return this.BlockObj?.GetType() == stack.BlockObj?.GetType();
			}
			return false;
		}

		/// <summary>
		/// Adds a meta check to the class check: raw Metadata for items, and decoded BlockMeta.Meta
		/// for blocks.
		/// </summary>
		public bool IsItemObjectMetaEqual(UItemStack stack)
		{
			if (!IsItemObjectTypeEqual(stack))
				return false;
			switch (this.Type)
			{
				case UStackType.Item:
					return this.Metadata == stack.Metadata;
				case UStackType.Block:
					return this.BlockMeta.Meta == stack.BlockMeta.Meta;
			}
			return false;
		}

		public static bool IsCraftingItemEqual(UItemStack target, UItemStack input) => IsCraftingItemEqual(target, input, false);

		/// <summary>
		/// The order matters: null inputs fail first, then a target item that handles its own check
		/// decides alone, then id, Type, metadata with wildcards, and last the runtime class.
		/// </summary>
		public static bool IsCraftingItemEqual(UItemStack target, UItemStack input, bool ignoreMetadata)
		{
			if (input == null && target == null)
				return false;
			if (input == null && target != null || input != null && target == null)
				return false;
			if (target.HandlesCraftingCheck())
				return target.IsCraftingCheckValid(input);
			if (target.ItemId != input.ItemId)
				return false;
			if (target.Type != input.Type)
				return false;
			switch (target.Type)
			{
				case UStackType.Item:
					// A wildcard target metadata accepts any input; ignoreMetadata also skips the
					// metadata comparison.
					if (target.Metadata != UGameConstants.ItemWildcardValue && !ignoreMetadata && target.Metadata != input.Metadata)
						return false;
					break;
				case UStackType.Block:
					// Block targets compare the ids and meta decoded from Metadata, so
					// BlockWildcardValue in the target's meta accepts any input meta.
					if (target.BlockInfo.Id != input.BlockInfo.Id)
						return false;
					if (target.BlockInfo.Meta != UGameConstants.BlockWildcardValue && !ignoreMetadata && target.BlockInfo.Meta != input.BlockInfo.Meta)
						return false;
					break;
			}
			if (!target.IsItemObjectTypeEqual(input))
				return false;
			return true;
		}

		public void CreateTagInfo() { this.Tag = new UItemStackTagDefault(); }

		public void CreateTagInfoIfNotExist() { if (this.Tag == null) this.Tag = new UItemStackTagDefault(); }

		/// <summary>
		/// Creates the tag on demand, then writes the key into its compound.
		/// </summary>
		public void SetTagInfo(string key, NbtBase value)
		{
			if (this.Tag == null) this.Tag = new UItemStackTagDefault();
			this.Tag.GetStackTagNbt().SetTag(key, value);
		}

		/// <summary>
		/// Gives null when there is no tag or no such key, and never creates a tag.
		/// </summary>
		public NbtBase GetTagInfo(string key)
		{
			if (this.Tag == null) return null;
			if (!this.Tag.GetStackTagNbt().HasKey(key)) return null;
			return this.Tag.GetStackTagNbt().GetTag(key);
		}

		public string GetDisplayName(IGame game, IEntity entity)
		{
			var item = ItemObj;
			if (item == null)
				return "???";
			string name = item.GetDisplayName(game, entity, this);
			if (this.Tag != null)
			{
				if (this.Tag.GetStackTagNbt().HasKey("@Display"))
				{
					var display = this.Tag.GetStackTagNbt().GetCompoundTag("@Display");
					if (display.HasKey("Name"))
					{
						name = display.GetString("Name");
					}
				}
			}
			return name;
		}

		public void SetDisplayName(string name)
		{
			this.CreateTagInfoIfNotExist();
			if (!this.Tag.GetStackTagNbt().HasKey("@Display"))
				this.Tag.GetStackTagNbt().SetCompoundTag("@Display", new NbtTagCompound());
			this.Tag.GetStackTagNbt().GetCompoundTag("@Display").SetString("Name", name);
		}

		public bool HasDisplayName()
		{
			return this.Tag != null && this.Tag.GetStackTagNbt().HasKey("@Display") && this.Tag.GetStackTagNbt().GetCompoundTag("@Display").HasKey("Name");
		}

		/// <summary>
		/// When ItemObj is null, these wrappers give fixed fallbacks ("??", white, Common, false or
		/// 0) or null.
		/// </summary>
		public string GetDescription(IGame game, IEntity entity) => ItemObj?.GetDescription(game, entity, this) ?? "??";

		public void GetInfoText(IGame game, IEntity entity, USafeArray<string> text) => ItemObj?.GetInfoText(game, entity, this, text);

		public System.Drawing.Color GetItemColorForDisplay() => ItemObj?.GetItemColorForDisplay(this) ?? System.Drawing.Color.White;

		public UItemClass GetClass(IGame game, IEntity entity) => ItemObj?.GetClass(game, entity, this) ?? UItemClass.Common;

		public System.Drawing.Bitmap GetTexture(IGame game, IEntity entity, int renderPass) => ItemObj?.GetTexture(game, entity, this, renderPass);

		public bool RequiresMultipleRenderPasses() => ItemObj?.RequiresMultipleRenderPasses() ?? false;

		//Use the item stack content
		public UItemStack UseItem(IGame game, IEntity entity, int argument)
		{
			var item = ItemObj;
			if (item != null) return item.UseItem(game, entity, this, argument);
			return this;
		}

		//Setters and getters
		public void SetItemDamage(long value)
		{
			// Non-damageable stacks ignore the call; otherwise the item, not this class, writes
			// the damage.
			if (!IsDamageable)
				return;
			ItemObj?.SetItemDamageForStack(this, value);
		}

		public long GetItemDamageForDisplay()
		{
			// -1 stands for a non-damageable stack.
			if (!IsDamageable)
				return -1;
			return ItemObj?.GetItemDamageForDisplay(this) ?? 0;
		}

		/// <summary>
		/// Invincible stacks never take damage. Once damage reaches MaxDamage, one item is used up
		/// and damage starts again at 0: with MaxDamage 100, Metadata 95 and value 10, the sum of
		/// 105 turns a count of 3 into 2 with Metadata 0, and the extra 5 is dropped.
		/// </summary>
		public void DamageItem(IGame game, IEntity entity, long value)
		{
			if (IsInvincible)
				return;
			if (!IsDamageable)
				return;
			Metadata += value;
			if (Metadata < MaxDamage)
				return;
			this.StackSize--;
			if (StackSize < 0) StackSize = 0;
			Metadata = 0;
		}

		public bool HasContainerItem() => ItemObj?.HasContainerItem(this) ?? false;

		public UItemStack GetContainerItemStack() => ItemObj?.GetContainerItemStack(this);

		public bool DoesContainerItemLeaveCraftingGrid() => ItemObj?.DoesContainerItemLeaveCraftingGrid(this) ?? false;

		public bool AppliesToCraftingResult() => ItemObj?.AppliesToCraftingResult(this) ?? false;

		public void ApplyToCraftingResult() => ItemObj?.ApplyToCraftingResult(this);

		/// <summary>
		/// IsCraftingItemEqual asks this first; when it is true, IsCraftingCheckValid gives the
		/// final answer.
		/// </summary>
		public bool HandlesCraftingCheck() => ItemObj?.HandlesCraftingCheck(this) ?? false;

		public bool IsCraftingCheckValid(UItemStack input) => ItemObj?.IsCraftingCheckValid(this, input) ?? false;

		public bool HandlesStackDrop(UEntityPlayer player, SputnikGame.LInventorySystem.LSlots.USlot slot) => ItemObj?.HandlesStackDrop(player, this, slot) ?? false;

		public UItemStack StackDrop(UEntityPlayer player, SputnikGame.LInventorySystem.LSlots.USlot slot) => ItemObj?.StackDrop(player, this, slot);

		public bool HasSmeltingResult() => ItemObj?.HasSmeltingResult(this) ?? false;

		public UItemStack GetSmeltingResult() => ItemObj?.GetSmeltingResult(this);

		public bool HasItemBurnTime() => ItemObj?.HasItemBurnTime(this) ?? false;

		public int GetItemBurnTime() => ItemObj?.GetItemBurnTime(this) ?? 0;

		public void OnUpdate(IGame game, IEntity entity) => ItemObj?.OnUpdate(game, entity, this);

		public void OnUpdateInInventory(IGame game, IInventory inventory, int slot) => ItemObj?.OnUpdateInInventory(game, inventory, slot, this);

		/// <summary>
		/// ToNbt and FromNbt wrap WriteToNbt and ReadFromNbt, so both sides use the same keys.
		/// </summary>
		public NbtTagCompound ToNbt()
		{
			var nbt = new NbtTagCompound();
			WriteToNbt(nbt);
			return nbt;
		}

		public static UItemStack FromNbt(NbtTagCompound nbt)
		{
			var result = new UItemStack();
			result.ReadFromNbt(nbt);
			return result;
		}

		public override string ToString() => $"(Id: {this.ItemId}, Size: {this.StackSize}, Meta: {this.Metadata})";

		public void WriteToNbt(NbtTagCompound nbt)
		{
			nbt.SetUInt("Id", this.ItemId);
			nbt.SetLong("Size", this.StackSize);
			nbt.SetLong("Meta", this.Metadata);
			// The "Tag" key is written only for a present tag; ReadFromNbt uses that key's
			// presence to restore null.
			if (this.Tag != null)
			{
				nbt.SetByteArray("Tag", UItemStackSerializer.SerializeTag(this.Tag));
			}
		}

		public void ReadFromNbt(NbtTagCompound nbt)
		{
			// Overwrites all four fields, so reading into a used stack clears its old tag when
			// "Tag" is absent.
			this.ItemId = nbt.GetUInt("Id");
			this.StackSize = nbt.GetLong("Size");
			this.Metadata = nbt.GetLong("Meta");
			this.Tag = nbt.HasKey("Tag") ? UItemStackSerializer.UnserializeTag(nbt.GetByteArray("Tag")) : null;
		}

		/// <summary>
		/// Full equality, including count and tag, through IsItemStackEqual.
		/// </summary>
		public bool Equals(UItemStack other)
		{
			if (ReferenceEquals(other, null))
				return false;
			if (ReferenceEquals(this, other))
				return true;
			return IsItemStackEqual(other);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(obj, null))
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			// An exact type match is required, so instances of derived types never compare equal.
			if (obj.GetType() != typeof(UItemStack))
				return false;
			return Equals((UItemStack)obj);
		}

		/// <summary>
		/// Hashes the same four fields that Equals compares.
		/// </summary>
		public override int GetHashCode()
		{
			int h1 = this.ItemId.GetHashCode();
			int h2 = this.StackSize.GetHashCode();
			int h3 = this.Metadata.GetHashCode();
			int h4 = this.Tag != null ? this.Tag.GetHashCode() : 0.GetHashCode();
			return Sputnik.LUtils.UMathUtils.CombineHash32(h1, h2, h3, h4);
		}

		/// <summary>
		/// object.Equals handles null operands and otherwise calls the overridden Equals.
		/// </summary>
		public static bool operator ==(UItemStack left, UItemStack right) => object.Equals(left, right);

		public static bool operator !=(UItemStack left, UItemStack right) => !object.Equals(left, right);
	}

	/// <summary>
	/// The default stack tag is one NBT compound; equality and hashing both use its compressed
	/// bytes.
	/// </summary>
	public class UItemStackTagDefault : IItemStackTag
	{
		public NbtTagCompound Nbt;


		public UItemStackTagDefault()
		{
			this.Nbt = new NbtTagCompound();
		}

		public UItemStackTagDefault(NbtTagCompound nbt)
		{
			// Stores a copy of the given compound, or an empty compound when Copy does not give an
			// NbtTagCompound.
			this.Nbt = nbt.Copy() as NbtTagCompound ?? new NbtTagCompound();
		}

		public IItemStackTag CloneStackTag() => new UItemStackTagDefault(Nbt);

		/// <summary>
		/// Stores the given compound itself, with no copy, unlike the constructor.
		/// </summary>
		public void SetStackTagNbt(NbtTagCompound tag) { Nbt = tag; }

		public NbtTagCompound GetStackTagNbt() => Nbt;

		public string GetTagSerializeName() => "UItemStackTagDefault";

		public byte[] GetTagSerializeData() => Sputnik.LUtils.UNbtUtils.Compress(Nbt);

		public void UnserializeTagData(byte[] data) => Nbt = Sputnik.LUtils.UNbtUtils.Decompress(data);

		/// <summary>
		/// Two tags are equal only when compressing both gives identical bytes.
		/// </summary>
		public bool Equals(UItemStackTagDefault other)
		{
			if (ReferenceEquals(other, null))
				return false;
			if (ReferenceEquals(this, other))
				return true;
			var thisBytes = this.GetTagSerializeData();
			var otherBytes = other.GetTagSerializeData();
			return Sputnik.LUtils.UBinaryUtils.Compare(thisBytes, otherBytes) == 0;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(obj, null))
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			if (obj.GetType() != typeof(UItemStackTagDefault))
				return false;
			return Equals((UItemStackTagDefault)obj);
		}

		public override int GetHashCode()
		{
			// Hashes the same compressed bytes that Equals compares, so equal tags share a hash code.
			int hash = 17;
			foreach (var b in this.GetTagSerializeData())
				hash = unchecked(hash * 31 + b);
			return hash;
		}

		public static bool operator ==(UItemStackTagDefault left, UItemStackTagDefault right) => object.Equals(left, right);

		public static bool operator !=(UItemStackTagDefault left, UItemStackTagDefault right) => !object.Equals(left, right);
	}
}
