/*
 * Builds a map describing an enum: its name, option settings, element count, the sum of all
 * element values as 64-bit integers, and a nested array that copies every element with cloned
 * values.
 */
using System.Linq;
using Sputnik.LEngine;

namespace Sputnik.UParser.LSpk;

public static class USpkEnumUtils
{
    public static UAv GetInfo(USpkEnum e)
    {
        UAv map = new UAv();
        map.Set("Name", e.EName);
        map.Set("OptionFlags", e.OptFlags);
        map.Set("OptionReplace", e.OptReplace);
        map.Set("Elements", e.Vars.Count);
        // With no elements, the LINQ Sum over an empty sequence yields 0.
        map.Set("Sum", e.Vars.GetHash().Sum(c => c.Value.ToInt64()));
        USv tmp2 = new USv();
        tmp2.SetValueArray();
        UAv elements = tmp2.GetArray();
        foreach (var v in e.Vars.GetHash())
        {
            // Values are cloned, so later edits to the returned map do not change the enum's own
            // elements.
            elements.Set(v.Key, v.Value.Clone());
        }
        map.Set("Map", tmp2);
        return map;
    }
}
