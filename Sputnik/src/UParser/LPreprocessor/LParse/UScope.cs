using Sputnik.LGenerics;
using Sputnik.LString;
using Sputnik.UParser.LPreprocessor.LType;

#nullable enable annotations
#pragma warning disable CS8632

namespace Sputnik.UParser.LPreprocessor.LParse;

/// <summary>
/// One level in a Next-linked chain of scopes. Variables and tags live in separate dictionaries, so
/// a tag and a variable can share a name without clashing.
/// </summary>
public class UScope
{
    public UScope? Next;

    // C has two block scopes; one is for variables/typedefs and
    // the other is for struct/union/enum tags.
    public USafeDictionary<string, UVarScope> Vars;
    public USafeDictionary<string, UType> Tags;

    public UScope()
    {
        Next = null;
        Vars = new USafeDictionary<string, UVarScope>();
        Tags = new USafeDictionary<string, UType>();
    }
}
