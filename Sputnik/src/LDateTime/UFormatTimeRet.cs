/*
 * Carries the outcome of formatting a time: a formatted string, a table of date parts keyed by
 * UFormatTimeRetType, or an invalid result with an error message. The constructors decide which
 * form is set, and SetError turns any instance invalid. ToSv and FromSv move the table of parts to
 * and from a script array keyed by short lowercase names.
 */
using System;
using System.Collections.Generic;
using Sputnik.LEngine;
using Sputnik.LEnums;


namespace Sputnik.LDateTime;

public class UFormatTimeRet {
    public bool                                      IsValid;
    public string                                    FormattedDate;
    public string                                    Error;
    /// <summary>
    /// Set together with DateArray by the dictionary constructor; the other constructors leave it
    /// false and DateArray null.
    /// </summary>
    public bool                                      IsArray;
    public Dictionary<UFormatTimeRetType, USv> DateArray;

    public UFormatTimeRet() {
        Error         = "";
        FormattedDate = "";
        IsValid       = false;
        IsArray       = false;
        DateArray     = null;
    }

    public UFormatTimeRet(string formattedDate) {
        Error         = "";
        FormattedDate = formattedDate;
        IsValid       = true;
        IsArray       = false;
        DateArray     = null;
    }

    public UFormatTimeRet(Dictionary < UFormatTimeRetType, USv > array) {
        Error         = "";
        FormattedDate = "";
        IsValid       = true;
        IsArray       = true;
        DateArray     = array;
    }

    /// <summary>
    /// Keeps FormattedDate and DateArray as they are; only Error and IsValid change.
    /// </summary>
    public void SetError(string error) {
        Error   = error;
        IsValid = false;
    }

    /// <summary>
    /// DateArray must be non-null and hold all ten keys read below, because the Dictionary indexer
    /// throws KeyNotFoundException for a missing key.
    /// </summary>
    public USv ToSv() {
        USv v        = new();
        v.SetValueArray();
        UAv a        = v.GetArray();
        a.Clear(false);
        a.Set("msec", DateArray[UFormatTimeRetType.MSec]);
        a.Set("sec", DateArray[UFormatTimeRetType.Sec]);
        a.Set("min", DateArray[UFormatTimeRetType.Min]);
        a.Set("hour", DateArray[UFormatTimeRetType.Hour]);
        a.Set("day", DateArray[UFormatTimeRetType.Day]);
        a.Set("month", DateArray[UFormatTimeRetType.Month]);
        a.Set("year", DateArray[UFormatTimeRetType.Year]);
        a.Set("wday", DateArray[UFormatTimeRetType.WDay]);
        a.Set("yday", DateArray[UFormatTimeRetType.YDay]);
        a.Set("isdst", DateArray[UFormatTimeRetType.IsDst]);

        return v;
    }

    /// <summary>
    /// A null value, or one whose Type is not Array, yields the default invalid result. Any array
    /// yields a valid, array-form result holding the seven parts from msec to year.
    /// </summary>
    public static UFormatTimeRet FromSv(USv date) {
        if (date == null) {
            return new UFormatTimeRet();
        }

        if (date.Type != USvType.Array) {
            return new UFormatTimeRet();
        }

        UAv           a = date.GetArray();
        // One shared USv holding 0L is passed as the second argument to every Get call below.
        USv           zero  = new(0L);
        Dictionary<UFormatTimeRetType, USv> dictionary = new() {
            {
                UFormatTimeRetType.MSec, a.Get("msec", zero, true)
            },
            {
                UFormatTimeRetType.Sec, a.Get("sec", zero, true)
            },
            {
                UFormatTimeRetType.Min, a.Get("min", zero, true)
            },
            {
                UFormatTimeRetType.Hour, a.Get("hour", zero, true)
            },
            {
                UFormatTimeRetType.Day, a.Get("day", zero, true)
            },
            {
                UFormatTimeRetType.Month, a.Get("month", zero, true)
            },
            {
                UFormatTimeRetType.Year, a.Get("year", zero, true)
            }
        };

        UFormatTimeRet ret = new(dictionary);

        return ret;
    }
}
