/*
 * Typed array manager of hash entries, built empty or from given entries.
 */
namespace Sputnik.LGenerics.LHashMap;

public class UHashEntryArray<TKey, TValue> : UArrayManager<UHashEntry<TKey, TValue>>
{
    public UHashEntryArray() : base([])
    {
    }
    public UHashEntryArray(params UHashEntry<TKey, TValue>[] values) : base(values)
    {
    }
}
