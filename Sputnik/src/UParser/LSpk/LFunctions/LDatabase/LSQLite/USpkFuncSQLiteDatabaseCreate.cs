/*
 * Script function sqlitedatabasecreate(db, name) that takes the USqLite object from its first
 * argument and returns the boolean result of CreateDatabase, called with the second argument as a
 * string. A wrong argument count or a missing USqLite object reports a script error, clears the
 * return value and returns before the database is touched.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LDatabase.LSQLite;

public class USpkFuncSqLiteDatabaseCreate : IUFunction
{
    public string FunctionName => "sqlitedatabasecreate";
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
        // The false flag is fixed here, so scripts cannot choose it through this function.
        bool v = sqlite.CreateDatabase(s, false);
        stack.SetRetVar(v);
    }
}
