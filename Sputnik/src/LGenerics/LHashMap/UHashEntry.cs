namespace Sputnik.LGenerics.LHashMap;

/// <summary>
/// One bucket of a UHashMap. A slot that never held a key has HasKey false and ends a probe
/// chain. A deleted slot keeps HasKey and its key and value, and is only marked IsTombstone, so
/// probing runs past it until the slot is reused or the table is rehashed.
/// </summary>
public class UHashEntry<TKey, TValue>
{
    public TKey Key;
    public TValue Val;
    public bool HasKey;
    public bool IsTombstone;

    public UHashEntry()
    {
        Key = default;
        Val = default;
        HasKey = false;
        IsTombstone = false;
    }
}
