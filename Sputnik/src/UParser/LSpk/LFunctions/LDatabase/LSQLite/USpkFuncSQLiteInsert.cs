using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LDatabase.LSQLite;

/// <summary>
/// Script function sqliteinsert(db, table, values...): inserts a row into the table of the given
/// database, with every argument after the second passed as a bound value, and returns the integer
/// code from InsertSafe.
/// </summary>
public class USpkFuncSqLiteInsert : IUFunction
{
    public string FunctionName => "sqliteinsert";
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
        // The database ref and the table are required, so at least 3 arguments are needed. Each
        // failure path raises the script error, clears the return value and stops before touching
        // the database.
        if (args.Count < 3)
        {
            stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 3 or more params", FunctionName);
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

        string tableName = args[1].GetSv(paramStack).ToString()!;
        // The bound values are copied in call order starting at the third argument. For example, 5
        // arguments give an array of 3 with objs[0] taken from args[2].
        object[] objs = new object[args.Count - 2];
        int j = 0;
        for (int i = 2; i < args.Count; i++)
        {
            // The script value itself is stored rather than converted, so any conversion is left
            // to InsertSafe.
            objs[j] = args[i].GetSv(paramStack);
            j++;
        }

        int code = sqlite.InsertSafe(tableName, objs);
        stack.SetRetVar(code);
    }
}
