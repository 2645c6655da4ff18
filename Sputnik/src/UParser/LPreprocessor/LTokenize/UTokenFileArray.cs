/*
 * Specializes UArrayManager for UTokenFile values, built either empty or from the given files.
 */
using Sputnik.LGenerics;

namespace Sputnik.UParser.LPreprocessor.LTokenize;

public class UTokenFileArray : UArrayManager<UTokenFile>
{
    public UTokenFileArray() : base(System.Array.Empty<UTokenFile>()) { }
    public UTokenFileArray(params UTokenFile[] values) : base(values) { }

    /// <summary>
    /// Returns null for every index.
    /// </summary>
    public override UTokenFile? NextElement(int index)
    {
        return null;
    }
}
