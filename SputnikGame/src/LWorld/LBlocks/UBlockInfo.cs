namespace SputnikGame.LWorld.LBlocks;

/// <summary>
/// Kombinacja 32-bit id bloku + 32-bit informacji (meta)
/// </summary>
public class UBlockInfo : UBlockMeta
{
    /// <summary>
    /// ID bloku
    /// </summary>
    public uint Id;

    #region Propeties
    
    /// <summary>
    /// Each read builds a new instance, so changing the copy's Id or Meta leaves this one as it is.
    /// </summary>
    public UBlockInfo Copy => new(this);
    public ulong Mask => PackIdMeta(Id, Meta);
    /// <summary>
    /// Yields null for an id missing from BlockList, while GetBlock yields UBlocks.Error.
    /// </summary>
    public UBlock Block => UBlocks.BlockList.TryGetValue(Id, out var block) ? block : null;
    public UBlockMeta BlockMeta => new(Meta);
    /// <summary>
    /// IsAir also counts the Error id as air; IsNotAir checks the Air id alone.
    /// </summary>
    public bool IsAir => Id == UBlocks.Air.Id || Id == UBlocks.Error.Id;
    public bool IsNotAir => Id != UBlocks.Air.Id;
    /// <summary>
    /// Compares the Id only; Meta is ignored here and in the other Is properties.
    /// </summary>
    public bool IsDefault => Id == UGameConstants.DefaultEmpty.Id;
    public bool IsNotDefault => Id != UGameConstants.DefaultEmpty.Id;
    public bool IsInvalid => Id == UBlocks.Error.Id;
    public bool IsValid => Id != UBlocks.Error.Id;

    #endregion

    #region Constructors

    #region BlockInfo types
    
    /// <summary>
    /// Empty
    /// </summary>
    public UBlockInfo()
    {
        Id = 0;
        Meta = 0;
    }
    /// <summary>
    /// Mask (Id + Meta)
    /// </summary>
    public UBlockInfo(ulong mask)
    {
        GetIdMeta(mask, out Id, out Meta);
    }
    /// <summary>
    /// Mask (Id + Meta)
    /// </summary>
    public UBlockInfo(long mask)
    {
        // The cast keeps the bits, so a negative mask sets the top bit of Id; -1 gives Id and Meta
        // both 0xFFFFFFFF.
        GetIdMeta((ulong)mask, out Id, out Meta);
    }
    /// <summary>
    /// Block Id
    /// </summary>
    public UBlockInfo(uint id)
    {
        Id = id;
        Meta = 0;
    }
    /// <summary>
    /// Block Id + Meta
    /// </summary>
    public UBlockInfo(uint id, uint meta)
    {
        Id = id;
        Meta = meta;
    }
    /// <summary>
    /// Block Id + BlockMeta
    /// </summary>
    public UBlockInfo(uint id, UBlockMeta bMeta)
    {
        Id = id;
        Meta = bMeta.Meta;
    }
    /// <summary>
    /// Block Id + FlagA
    /// </summary>
    public UBlockInfo(uint id, byte flagA)
    {
        Id = id;
        Meta = 0;
        FlagA = flagA;
    }
    /// <summary>
    /// Block Id + FlagA + FlagB
    /// </summary>
    public UBlockInfo(uint id, byte flagA, byte flagB)
    {
        Id = id;
        Meta = 0;
        FlagA = flagA;
        FlagB = flagB;
    }
    /// <summary>
    /// Block Id + FlagA + FlagB + FlagC
    /// </summary>
    public UBlockInfo(uint id, byte flagA, byte flagB, byte flagC)
    {
        Id = id;
        Meta = 0;
        FlagA = flagA;
        FlagB = flagB;
        FlagC = flagC;
    }
    /// <summary>
    /// Block Id + FlagA + FlagB + FlagC + FlagD
    /// </summary>
    public UBlockInfo(uint id, byte flagA, byte flagB, byte flagC, byte flagD)
    {
        Id = id;
        Meta = 0;
        FlagA = flagA;
        FlagB = flagB;
        FlagC = flagC;
        FlagD = flagD;
    }
    /// <summary>
    /// Block Id + FlagA + FlagB + FlagE
    /// </summary>
    public UBlockInfo(uint id, byte flagA, byte flagB, ushort flagE)
    {
        Id = id;
        Meta = 0;
        FlagA = flagA;
        FlagB = flagB;
        FlagE = flagE;
    }
    /// <summary>
    /// Copy
    /// </summary>
    public UBlockInfo(UBlockInfo bInfo)
    {
        Id = bInfo.Id;
        Meta = bInfo.Meta;
    }
    /// <summary>
    /// Copy + Meta
    /// </summary>
    public UBlockInfo(UBlockInfo bInfo, uint meta)
    {
        Id = bInfo.Id;
        Meta = meta;
    }
    /// <summary>
    /// Copy + BlockMeta
    /// </summary>
    public UBlockInfo(UBlockInfo bInfo, UBlockMeta bMeta)
    {
        Id = bInfo.Id;
        Meta = bMeta.Meta;
    }
    /// <summary>
    /// Copy + FlagA
    /// </summary>
    public UBlockInfo(UBlockInfo bInfo, byte flagA)
    {
        Id = bInfo.Id;
        // Only the Id of bInfo is kept; its Meta is dropped, not merged with the new flags.
        Meta = 0;
        FlagA = flagA;
    }
    /// <summary>
    /// Copy + FlagA + FlagB
    /// </summary>
    public UBlockInfo(UBlockInfo bInfo, byte flagA, byte flagB)
    {
        Id = bInfo.Id;
        Meta = 0;
        FlagA = flagA;
        FlagB = flagB;
    }
    /// <summary>
    /// Copy + FlagA + FlagB + FlagC
    /// </summary>
    public UBlockInfo(UBlockInfo bInfo, byte flagA, byte flagB, byte flagC)
    {
        Id = bInfo.Id;
        Meta = 0;
        FlagA = flagA;
        FlagB = flagB;
        FlagC = flagC;
    }
    /// <summary>
    /// Copy + FlagA + FlagB + FlagC + FlagD
    /// </summary>
    public UBlockInfo(UBlockInfo bInfo, byte flagA, byte flagB, byte flagC, byte flagD)
    {
        Id = bInfo.Id;
        Meta = 0;
        FlagA = flagA;
        FlagB = flagB;
        FlagC = flagC;
        FlagD = flagD;
    }
    /// <summary>
    /// Copy + FlagA + FlagB + FlagE
    /// </summary>
    public UBlockInfo(UBlockInfo bInfo, byte flagA, byte flagB, ushort flagE)
    {
        Id = bInfo.Id;
        Meta = 0;
        FlagA = flagA;
        FlagB = flagB;
        FlagE = flagE;
    }
    /// <summary>
    /// Block Type
    /// </summary>
    public UBlockInfo(UBlock block)
    {
        // A null block throws NullReferenceException here, as in every UBlock overload.
        Id = block.Id;
        Meta = 0;
    }
    /// <summary>
    /// Block type + Meta
    /// </summary>
    public UBlockInfo(UBlock block, uint meta)
    {
        Id = block.Id;
        Meta = meta;
    }
    /// <summary>
    /// Block Type + BlockMeta
    /// </summary>
    public UBlockInfo(UBlock block, UBlockMeta bMeta)
    {
        Id = block.Id;
        Meta = bMeta.Meta;
    }
    /// <summary>
    /// Block Type + FlagA
    /// </summary>
    public UBlockInfo(UBlock block, byte flagA)
    {
        Id = block.Id;
        Meta = 0;
        FlagA = flagA;
    }
    /// <summary>
    /// Block Type + FlagA + FlagB
    /// </summary>
    public UBlockInfo(UBlock block, byte flagA, byte flagB)
    {
        Id = block.Id;
        Meta = 0;
        FlagA = flagA;
        FlagB = flagB;
    }
    /// <summary>
    /// Block Type + FlagA + FlagB + FlagC
    /// </summary>
    public UBlockInfo(UBlock block, byte flagA, byte flagB, byte flagC)
    {
        Id = block.Id;
        Meta = 0;
        FlagA = flagA;
        FlagB = flagB;
        FlagC = flagC;
    }
    /// <summary>
    /// Block Type + FlagA + FlagB + FlagC + FlagD
    /// </summary>
    public UBlockInfo(UBlock block, byte flagA, byte flagB, byte flagC, byte flagD)
    {
        Id = block.Id;
        Meta = 0;
        FlagA = flagA;
        FlagB = flagB;
        FlagC = flagC;
        FlagD = flagD;
    }
    /// <summary>
    /// Block Type + FlagA + FlagB + FlagE
    /// </summary>
    public UBlockInfo(UBlock block, byte flagA, byte flagB, ushort flagE)
    {
        Id = block.Id;
        Meta = 0;
        FlagA = flagA;
        FlagB = flagB;
        FlagE = flagE;
    }

    #endregion

    #endregion
    
    public virtual UBlock GetBlock()
    {
        // An id not in BlockList maps to UBlocks.Error instead of null.
        return UBlocks.BlockList.TryGetValue(Id, out var block) ? block : UBlocks.Error;
    }
    
    /// <summary>
    /// Convert Id + Meta to UInt64
    /// </summary>
    public static ulong PackIdMeta(uint id, uint meta)
    {
        // The cast to ulong must come before the shift: a uint shifted by 32 in C# shifts by 0 and
        // keeps its value. Id 5 and Meta 3 give 0x0000000500000003.
        return (ulong)id << 32 | meta;
    }
    /// <summary>
    /// UInt64 Mask > UInt32 Id
    /// </summary>
    public static uint GetId(ulong mask)
    {
        // The high 32 bits are the Id; 0x0000000500000003 gives 5.
        return (uint)((mask & 0xFFFFFFFF00000000) >> 32);
    }
    /// <summary>
    /// UInt64 Mask > UInt32 Meta
    /// </summary>
    public static uint GetMeta(ulong mask)
    {
        // The low 32 bits are the Meta; 0x0000000500000003 gives 3.
        return (uint)(mask & 0x00000000FFFFFFFF);
    }
    /// <summary>
    /// UInt64 Mask > UInt32 Id + UInt32 Meta
    /// </summary>
    public static void GetIdMeta(ulong mask, out uint id, out uint meta)
    {
        id = (uint)((mask & 0xFFFFFFFF00000000) >> 32);
        meta = (uint)(mask & 0x00000000FFFFFFFF);
    }
    /// <summary>
    /// UInt64 Mask + UInt32 Id = UInt64 Mask
    /// </summary>
    public static ulong SetId(ulong mask, uint id)
    {
        // Keeps the low half and replaces the high one: SetId(0x0000000500000003, 7) gives
        // 0x0000000700000003.
        return (ulong)id << 32 | (uint)(mask & 0x00000000FFFFFFFF);
    }
    /// <summary>
    /// UInt64 Mask + UInt32 Meta = UInt64 Mask
    /// </summary>
    public static ulong SetMeta(ulong mask, uint meta)
    {
        // Keeps the high half and replaces the low one: SetMeta(0x0000000500000003, 9) gives
        // 0x0000000500000009.
        return (ulong)(uint)((mask & 0xFFFFFFFF00000000) >> 32) << 32 | meta;
    }
    
    #region Equals/GetHashCode/ToString
    
    /// <summary>
    /// UBlockInfo == UBlockInfo, Full Mask check
    /// </summary>
    public bool Equals(UBlockInfo other) => Id == other.Id && Meta == other.Meta;

    /// <summary>
    /// Uses "is", so an instance of a derived type with the same Id and Meta also counts as equal.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is null) return false;
        return obj is UBlockInfo block && Equals(block);
    }
    
    /// <summary>
    /// Hashes the same two fields Equals compares, so equal values hash alike.
    /// </summary>
    public override int GetHashCode() => Sputnik.LUtils.UMathUtils.CombineHash32(Id.GetHashCode(),  Meta.GetHashCode());
    public override string ToString()
    {
        // Meta 0 prints only the id: Id 5 gives "5", Id 5 with Meta 3 gives "5:3".
        return Meta != 0
            ? Id + ":" + Meta
            : Id.ToString();
    }

    #endregion

    #region == !=

    /// <summary>
    /// UBlockInfo == UBlockInfo, Full Mask check
    /// </summary>
    public static bool operator ==(UBlockInfo first, UBlockInfo second)
    {
        // Any null operand yields false, even when both are null, and the matching != then yields
        // true. Overloads taking UBlock or uint compare the Id only; those taking UBlockInfo or
        // ulong compare both Id and Meta.
        return first is not null && 
               second is not null && 
               first.Id == second.Id && 
               first.Meta == second.Meta;
    }

    /// <summary>
    /// UBlock == UBlockInfo
    /// <br></br> Id check
    /// </summary>
    public static bool operator ==(UBlock first, UBlockInfo second)
        => first is not null && second is not null && first.Id == second.Id;

    /// <summary>
    /// UBlockInfo == UBlock
    /// <br></br> Id check
    /// </summary>
    public static bool operator ==(UBlockInfo first, UBlock second)
        => first is not null && second is not null && first.Id == second.Id;

    /// <summary>
    /// UBlockInfo == UInt32
    /// <br></br> Id check
    /// </summary>
    public static bool operator ==(UBlockInfo first, uint second)
        => first is not null && first.Id == second;

    /// <summary>
    /// UInt32 == UBlockInfo
    /// <br></br> Id check
    /// </summary>
    public static bool operator ==(uint first, UBlockInfo second)
        => second is not null && second.Id == first;

    /// <summary>
    /// UBlockInfo UBlockInfo == UInt64
    /// <br></br> Full Mask check
    /// </summary>
    public static bool operator ==(UBlockInfo first, ulong second)
        => first is not null && first.Mask == second;

    /// <summary>
    /// UInt64 == UBlockInfo
    /// <br></br> Full Mask check
    /// </summary>
    public static bool operator ==(ulong first, UBlockInfo second)
        => second is not null && second.Mask == first;
    
    /// <summary>
    /// UBlockInfo != UBlockInfo
    /// <br></br> Full Mask check
    /// </summary>
    public static bool operator !=(UBlockInfo first, UBlockInfo second) => !(first == second);
    
    /// <summary>
    /// UBlock != UBlockInfo
    /// </summary>
    public static bool operator !=(UBlock first, UBlockInfo second) => !(first == second);
    
    /// <summary>
    /// UBlockInfo > UBlock
    /// </summary>
    public static bool operator !=(UBlockInfo first, UBlock second) => !(first == second);
    
    /// <summary>
    /// UBlockInfo > UInt32
    /// </summary>
    public static bool operator !=(UBlockInfo first, uint second) => !(first == second);
    
    /// <summary>
    /// UInt32 > UBlockInfo
    /// </summary>
    public static bool operator !=(uint first, UBlockInfo second) => !(first == second);
    
    /// <summary>
    /// UBlockInfo > UInt64
    /// </summary>
    public static bool operator !=(UBlockInfo first, ulong second) => !(first == second);
    
    /// <summary>
    /// UInt64 > UBlockInfo
    /// </summary>
    public static bool operator !=(ulong first, UBlockInfo second) => !(first == second);

    #endregion

    #region Conversion

    /// <summary>
    /// Implicit, so a UBlockInfo can go wherever a ulong is expected; a null instance throws
    /// NullReferenceException.
    /// </summary>
    public static implicit operator ulong(UBlockInfo bInfo) => bInfo.Mask;
    public static explicit operator UBlockInfo(ulong mask) => new(mask);
    public static explicit operator UBlockInfo(long mask) => new((ulong)mask);
    /// <summary>
    /// Only the block's Id is taken; Meta starts at 0.
    /// </summary>
    public static explicit operator UBlockInfo(UBlock block) => new(block);

    #endregion
}
