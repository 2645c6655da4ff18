namespace Sputnik.LMarshal
{
    /// <summary>
    /// Kind of one field of a DllStruct definition. Long and ULong are the C "long" of the running
    /// platform (8 bytes on 64-bit Unix, 4 bytes elsewhere); Ptr and UPtr are pointer sized;
    /// Struct is a nested struct laid out from another registered definition.
    /// </summary>
    public enum UDllStructVarType
    {
        Byte,
        SByte,
        Bool,
        Char,
        WChar,
        Short,
        UShort,
        Int,
        UInt,
        Long,
        ULong,
        Int64,
        UInt64,
        Float,
        Double,
        Ptr,
        UPtr,
        Struct
    }
}
