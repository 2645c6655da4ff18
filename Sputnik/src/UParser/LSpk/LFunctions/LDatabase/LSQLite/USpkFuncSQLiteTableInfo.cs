/*
 * Script function sqlitetableinfo(db, table) that returns the array produced by GetTableInfo for
 * the named table of a USqLite object. It uses the same guards as the other two-argument sqlite
 * functions. A wrong count or a missing USqLite object reports a script error, resets the return
 * value and returns early.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LDatabase.LSQLite;

public class USpkFuncSqLiteTableInfo : IUFunction
{
    public string FunctionName => "sqlitetableinfo";
    public bool IsFunction => true;
    public USpkFunctionArgs FunctionArgs => new();
    public UFunctionFlags FunctionFlags => UFunctionFlags.None;
    public bool IsFunctionDisposed { get; set; }

    public void FunctionDispose()
    {
        if (IsFunctionDisposed) return;
        IsFunctionDisposed = true;
    }

    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
    {
        return new USv();
    }

    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {
        if (args.Count != 2)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
            stack.ResetRetVar();
            return;
        }

        Sputnik.LSqLite.USqLite sqlite = args[0].GetSv(paramStack).GetObject<Sputnik.LSqLite.USqLite>();
        if (sqlite == null)
        {
            stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a SqLite ref", FunctionName);
            stack.ResetRetVar();
            return;
        }

        string s = args[1].GetSv(paramStack).ToString()!;
        // The UAv from GetTableInfo becomes the return value with no further processing here.
        UAv arr = sqlite.GetTableInfo(s);
        stack.SetRetVar(arr);
    }
}
