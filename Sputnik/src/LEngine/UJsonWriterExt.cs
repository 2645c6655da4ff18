using Newtonsoft.Json;

namespace Sputnik.LEngine;

/// <summary>
/// Extension methods for the JSON writer USerializerJson encodes with.
/// </summary>
public static class UJsonWriterExt
{
    /// <summary>
    /// Writes text the caller has already encoded as the next JSON value, without escaping it
    /// again: between double quotes when quote is true (an encoded string), as it is when false
    /// (a number literal).
    /// </summary>
    public static void WriteString(this JsonTextWriter writer, string value, bool quote)
    {
        writer.WriteRawValue(quote ? "\"" + value + "\"" : value);
    }
}
