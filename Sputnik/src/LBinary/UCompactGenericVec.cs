/*
 * Exposes the bit operations of UCompactVec with enum members as bit positions. Each method turns
 * the member into an int through GetIndex and forwards it to the base method of the same name.
 */
using System;

namespace Sputnik.LBinary;

public class UCompactGenericVec<T> : UCompactVec
    where T : Enum {
    // Constructor
    public UCompactGenericVec() {
    }

    public UCompactGenericVec(int minSize) : base(minSize) {
    }

    public UCompactGenericVec(byte[] data) : base(data) {
    }

    public UCompactGenericVec(int minSize, byte[] data) : base(minSize,
        data) {
    }

    /// <summary>
    /// Convert.ToInt32 uses the member's underlying number, so a member with value 5 addresses bit
    /// 5. Any conversion exception, such as an overflow from a long-based member above
    /// int.MaxValue, yields 0, so such members land on bit 0.
    /// </summary>
    public int GetIndex(T offset) {
        try {
            var i = Convert.ToInt32(offset);

            return i;
        } catch {
            return 0;
        }
    }

    public void EnsureCapacity(T offset) {
        base.EnsureCapacity(GetIndex(offset));
    }

    public void ClearBit(T offset) {
        base.ClearBit(GetIndex(offset));
    }

    public int GetBit(T offset) {
        return base.GetBit(GetIndex(offset));
    }

    public void SetBit(T offset) {
        base.SetBit(GetIndex(offset));
    }

    public void SetBit(T offset, bool setTo) {
        base.SetBit(GetIndex(offset), setTo);
    }

    public void InvertBit(T offset) {
        base.InvertBit(GetIndex(offset));
    }

    /// <summary>
    /// True only when the base reports exactly 1; any other return counts as unset.
    /// </summary>
    public bool HasBit(T offset) {
        return base.GetBit(GetIndex(offset)) == 1;
    }
}
