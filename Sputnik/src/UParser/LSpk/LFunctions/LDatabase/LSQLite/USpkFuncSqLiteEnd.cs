using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LSqLite;

namespace Sputnik.UParser.LSpk.LFunctions.LDatabase.LSQLite
{
  /// <summary>
  /// Script function sqliteend(db): passes the integer result of End on the SqLite object straight
  /// back to the script.
  /// </summary>
  public class USpkFuncSqLiteEnd : IUFunction
  {

    #region COPY IUFunction

    // function name is stored as
    // lowercase wo' spaces
    public string FunctionName => "sqliteend";

    // function, or expression?
    public bool IsFunction => true;

    // the function args
    public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

    public UFunctionFlags FunctionFlags => UFunctionFlags.None;

    // for both Expression and Function
    public bool IsFunctionDisposed { get; set; }

    // 1 dispose call
    public void FunctionDispose()
    {

      // a function can only be disposed once
      if (IsFunctionDisposed) return;
      IsFunctionDisposed = true;
    }

    // should an arg be computed?
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
    {

      // never!
      return new USv();
    }

    // executing the function
    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {

      // interface
      if (args.Count != 1)
      {

        // Each SqLite function checks its argument count first and returns before touching any
        // argument, so no argument is evaluated on a count error.
        stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 params", FunctionName);
        stack.ResetRetVar();
        return;
      }

      // get object - sqlite object always contains a database file
      USqLite m = args[0].GetSv(paramStack).GetObject<USqLite>();

      // Fault?
      if (m == null)
      {

        // A null object means the first argument did not hold a SqLite object; the error is raised
        // and nothing is returned.
        stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a SqLite ref", FunctionName);
        stack.ResetRetVar();
        return;
      }

      // end
      int q = m.End();

      // set ret
      stack.SetRetVar(q);
    }

    #endregion
  }

  /// <summary>
  /// Script function sqlitedatabasefile(db, name): resolves a database name to its file path
  /// through the SqLite object.
  /// </summary>
  public class USpkFuncSqLiteDatabaseFile : IUFunction
  {

    #region COPY IUFunction

    // function name is stored as
    // lowercase wo' spaces
    public string FunctionName => "sqlitedatabasefile";

    // function, or expression?
    public bool IsFunction => true;

    // the function args
    public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

    public UFunctionFlags FunctionFlags => UFunctionFlags.None;

    // for both Expression and Function
    public bool IsFunctionDisposed { get; set; }

    // 1 dispose call
    public void FunctionDispose()
    {

      // a function can only be disposed once
      if (IsFunctionDisposed) return;
      IsFunctionDisposed = true;
    }

    // should an arg be computed?
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
    {

      // never!
      return new USv();
    }

    // executing the function
    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {

      // interface
      if (args.Count != 2)
      {

        stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
        stack.ResetRetVar();
        return;
      }

      // get object - sqlite object always contains a database file
      USqLite m = args[0].GetSv(paramStack).GetObject<USqLite>();

      // Fault?
      if (m == null)
      {

        stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a SqLite ref", FunctionName);
        stack.ResetRetVar();
        return;
      }

      // get db
      string z0 = args[1].GetSv(paramStack).ToString();

      // resolve file
      string q = m.DatabaseNameToFile(z0);

      // set ret
      stack.SetRetVar(q, true);
    }

    #endregion
  }

  /// <summary>
  /// Script function sqlitedatabasedelete(db, name): returns the boolean result of deleting the
  /// named database.
  /// </summary>
  public class USpkFuncSqLiteDatabaseDelete : IUFunction
  {

    #region COPY IUFunction

    // function name is stored as
    // lowercase wo' spaces
    public string FunctionName => "sqlitedatabasedelete";

    // function, or expression?
    public bool IsFunction => true;

    // the function args
    public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

    public UFunctionFlags FunctionFlags => UFunctionFlags.None;

    // for both Expression and Function
    public bool IsFunctionDisposed { get; set; }

    // 1 dispose call
    public void FunctionDispose()
    {

      // a function can only be disposed once
      if (IsFunctionDisposed) return;
      IsFunctionDisposed = true;
    }

    // should an arg be computed?
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
    {

      // never!
      return new USv();
    }

    // executing the function
    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {

      // interface
      if (args.Count != 2)
      {

        stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
        stack.ResetRetVar();
        return;
      }

      // get object - sqlite object always contains a database file
      USqLite m = args[0].GetSv(paramStack).GetObject<USqLite>();

      // Fault?
      if (m == null)
      {

        stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a SqLite ref", FunctionName);
        stack.ResetRetVar();
        return;
      }

      // get db
      string z0 = args[1].GetSv(paramStack).ToString();

      // delete
      bool q = m.DeleteDatabase(z0);

      // set ret
      stack.SetRetVar(q);
    }

    #endregion
  }

  /// <summary>
  /// Script function sqlitedatabaseexists(db, name): returns whether the named database exists.
  /// </summary>
  public class USpkFuncSqLiteDatabaseExists : IUFunction
  {

    #region COPY IUFunction

    // function name is stored as
    // lowercase wo' spaces
    public string FunctionName => "sqlitedatabaseexists";

    // function, or expression?
    public bool IsFunction => true;

    // the function args
    public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

    public UFunctionFlags FunctionFlags => UFunctionFlags.None;

    // for both Expression and Function
    public bool IsFunctionDisposed { get; set; }

    // 1 dispose call
    public void FunctionDispose()
    {

      // a function can only be disposed once
      if (IsFunctionDisposed) return;
      IsFunctionDisposed = true;
    }

    // should an arg be computed?
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
    {

      // never!
      return new USv();
    }

    // executing the function
    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {

      // interface
      if (args.Count != 2)
      {

        stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
        stack.ResetRetVar();
        return;
      }

      // get object - sqlite object always contains a database file
      USqLite m = args[0].GetSv(paramStack).GetObject<USqLite>();

      // Fault?
      if (m == null)
      {

        stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a SqLite ref", FunctionName);
        stack.ResetRetVar();
        return;
      }

      // get db
      string z0 = args[1].GetSv(paramStack).ToString();

      // exists
      bool q = m.DatabaseExists(z0);

      // set ret
      stack.SetRetVar(q);
    }

    #endregion
  }

  /// <summary>
  /// Script function sqlitedatabaseswitch(db, name): returns whether switching to the named
  /// database succeeded.
  /// </summary>
  public class USpkFuncSqLiteDatabaseSwitch : IUFunction
  {

    #region COPY IUFunction

    // function name is stored as
    // lowercase wo' spaces
    public string FunctionName => "sqlitedatabaseswitch";

    // function, or expression?
    public bool IsFunction => true;

    // the function args
    public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

    public UFunctionFlags FunctionFlags => UFunctionFlags.None;

    // for both Expression and Function
    public bool IsFunctionDisposed { get; set; }

    // 1 dispose call
    public void FunctionDispose()
    {

      // a function can only be disposed once
      if (IsFunctionDisposed) return;
      IsFunctionDisposed = true;
    }

    // should an arg be computed?
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
    {

      // never!
      return new USv();
    }

    // executing the function
    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {

      // interface
      if (args.Count != 2)
      {

        stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
        stack.ResetRetVar();
        return;
      }

      // get object - sqlite object always contains a database file
      USqLite m = args[0].GetSv(paramStack).GetObject<USqLite>();

      // Fault?
      if (m == null)
      {

        stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a SqLite ref", FunctionName);
        stack.ResetRetVar();
        return;
      }

      // get db
      string z0 = args[1].GetSv(paramStack).ToString();

      // switch
      bool q = m.SwitchDatabase(z0);

      // set ret
      stack.SetRetVar(q);
    }

    #endregion
  }

  /// <summary>
  /// Script function sqlitebegin(db): returns the integer result of Begin; pairs with sqliteend.
  /// </summary>
  public class USpkFuncSqLiteBegin : IUFunction
  {

    #region COPY IUFunction

    // function name is stored as
    // lowercase wo' spaces
    public string FunctionName => "sqlitebegin";

    // function, or expression?
    public bool IsFunction => true;

    // the function args
    public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

    public UFunctionFlags FunctionFlags => UFunctionFlags.None;

    // for both Expression and Function
    public bool IsFunctionDisposed { get; set; }

    // 1 dispose call
    public void FunctionDispose()
    {

      // a function can only be disposed once
      if (IsFunctionDisposed) return;
      IsFunctionDisposed = true;
    }

    // should an arg be computed?
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
    {

      // never!
      return new USv();
    }

    // executing the function
    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {

      // interface
      if (args.Count != 1)
      {

        stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 params", FunctionName);
        stack.ResetRetVar();
        return;
      }

      // get object - sqlite object always contains a database file
      USqLite m = args[0].GetSv(paramStack).GetObject<USqLite>();

      // Fault?
      if (m == null)
      {

        stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a SqLite ref", FunctionName);
        stack.ResetRetVar();
        return;
      }

      // init
      int q = m.Begin();

      // set ret
      stack.SetRetVar(q);
    }

    #endregion
  }

  /// <summary>
  /// Script function sqliteupdate(db, a, b[, dbname]): three or four arguments, the last being an
  /// optional database name.
  /// </summary>
  public class USpkFuncSqLiteUpdate : IUFunction
  {

    #region COPY IUFunction

    // function name is stored as
    // lowercase wo' spaces
    public string FunctionName => "sqliteupdate";

    // function, or expression?
    public bool IsFunction => true;

    // the function args
    public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

    public UFunctionFlags FunctionFlags => UFunctionFlags.None;

    // for both Expression and Function
    public bool IsFunctionDisposed { get; set; }

    // 1 dispose call
    public void FunctionDispose()
    {

      // a function can only be disposed once
      if (IsFunctionDisposed) return;
      IsFunctionDisposed = true;
    }

    // should an arg be computed?
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
    {

      // never!
      return new USv();
    }

    // executing the function
    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {

      // interface
      if (args.Count != 3 && args.Count != 4)
      {

        stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 3 or 4 params", FunctionName);
        stack.ResetRetVar();
        return;
      }

      // get object - sqlite object always contains a database file
      USqLite m = args[0].GetSv(paramStack).GetObject<USqLite>();

      // Fault?
      if (m == null)
      {

        stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a SqLite ref", FunctionName);
        stack.ResetRetVar();
        return;
      }

      // get the name
      string z0 = args[1].GetSv(paramStack).ToString();
      string z1 = args[2].GetSv(paramStack).ToString();
      // With three arguments the database name is passed as an empty string rather than null.
      string z2 = args.Count >= 4 ? args[3].GetSv(paramStack).ToString() : "";

      // update (opt db name)
      int q = m.Update(z0, z1, z2);

      // set ret
      stack.SetRetVar(q);
    }

    #endregion
  }

  /// <summary>
  /// Script function sqlitedelete(db, a[, dbname]): two or three arguments, the third an optional
  /// database name.
  /// </summary>
  public class USpkFuncSqLiteDelete : IUFunction
  {

    #region COPY IUFunction

    // function name is stored as
    // lowercase wo' spaces
    public string FunctionName => "sqlitedelete";

    // function, or expression?
    public bool IsFunction => true;

    // the function args
    public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

    public UFunctionFlags FunctionFlags => UFunctionFlags.None;

    // for both Expression and Function
    public bool IsFunctionDisposed { get; set; }

    // 1 dispose call
    public void FunctionDispose()
    {

      // a function can only be disposed once
      if (IsFunctionDisposed) return;
      IsFunctionDisposed = true;
    }

    // should an arg be computed?
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
    {

      // never!
      return new USv();
    }

    // executing the function
    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {

      // interface
      if (args.Count != 2 && args.Count != 3)
      {

        stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
        stack.ResetRetVar();
        return;
      }

      // get object - sqlite object always contains a database file
      USqLite m = args[0].GetSv(paramStack).GetObject<USqLite>();

      // Fault?
      if (m == null)
      {

        stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a SqLite ref", FunctionName);
        stack.ResetRetVar();
        return;
      }

      // get the name
      string z0 = args[1].GetSv(paramStack).ToString();
      // With two arguments the database name is passed as an empty string.
      string z1 = args.Count >= 3 ? args[2].GetSv(paramStack).ToString() : "";

      // delete (opt db name)
      int q = m.Delete(z0, z1);

      // set ret
      stack.SetRetVar(q);
    }

    #endregion
  }

  /// <summary>
  /// Script function sqliteselect(db, a[, dbname[, n]]): the fourth argument is converted to an int
  /// and defaults to -1 when absent.
  /// </summary>
  public class USpkFuncSqLiteSelect : IUFunction
  {

    #region COPY IUFunction

    // function name is stored as
    // lowercase wo' spaces
    public string FunctionName => "sqliteselect";

    // function, or expression?
    public bool IsFunction => true;

    // the function args
    public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

    public UFunctionFlags FunctionFlags => UFunctionFlags.None;

    // for both Expression and Function
    public bool IsFunctionDisposed { get; set; }

    // 1 dispose call
    public void FunctionDispose()
    {

      // a function can only be disposed once
      if (IsFunctionDisposed) return;
      IsFunctionDisposed = true;
    }

    // should an arg be computed?
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
    {

      // never!
      return new USv();
    }

    // executing the function
    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {

      // interface
      if (args.Count != 2 && args.Count != 3 && args.Count != 4)
      {

        stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2, 3 or 4 params", FunctionName);
        stack.ResetRetVar();
        return;
      }

      // get object - sqlite object always contains a database file
      USqLite m = args[0].GetSv(paramStack).GetObject<USqLite>();

      // Fault?
      if (m == null)
      {

        stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a SqLite ref", FunctionName);
        stack.ResetRetVar();
        return;
      }

      // get the name
      string z0 = args[1].GetSv(paramStack).ToString();
      string z1 = args.Count >= 3 ? args[2].GetSv(paramStack).ToString() : "";
      // A limit cannot be given without also giving the database name, since it is read only from
      // the fourth position.
      int l = args.Count >= 4 ? args[3].GetSv(paramStack).ToInt32() : -1; // opt

      // select (opt db name)
      UDynamic q = new UDynamic(m.Select(z0, z1, l));

      // nothing selected?
      if (q.Obj == null)
      {

        // When Select returns null the return value is reset instead of wrapping a null object.
        stack.ResetRetVar();
        return;
      }

      // set ret
      stack.SetRetVar(q, true);
    }

    #endregion
  }

  /// <summary>
  /// Script function sqliteread(db, a): wraps the result of Read in a UDynamic, or resets the
  /// return value when Read returns null.
  /// </summary>
  public class USpkFuncSqLiteRead : IUFunction
  {

    #region COPY IUFunction

    // function name is stored as
    // lowercase wo' spaces
    public string FunctionName => "sqliteread";

    // function, or expression?
    public bool IsFunction => true;

    // the function args
    public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

    public UFunctionFlags FunctionFlags => UFunctionFlags.None;

    // for both Expression and Function
    public bool IsFunctionDisposed { get; set; }

    // 1 dispose call
    public void FunctionDispose()
    {

      // a function can only be disposed once
      if (IsFunctionDisposed) return;
      IsFunctionDisposed = true;
    }

    // should an arg be computed?
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
    {

      // never!
      return new USv();
    }

    // executing the function
    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {

      // interface
      if (args.Count != 2)
      {

        stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
        stack.ResetRetVar();
        return;
      }

      // get object - sqlite object always contains a database file
      USqLite m = args[0].GetSv(paramStack).GetObject<USqLite>();

      // Fault?
      if (m == null)
      {

        stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a SqLite ref", FunctionName);
        stack.ResetRetVar();
        return;
      }

      // get the name
      string z0 = args[1].GetSv(paramStack).ToString();

      // read ref, or null
      UDynamic q = new UDynamic(m.Read(z0));

      // nothing read?
      if (q.Obj == null)
      {

        stack.ResetRetVar();
        return;
      }

      // set ret
      stack.SetRetVar(q, true);
    }

    #endregion
  }

  /// <summary>
  /// Script function sqlitequery(db, sql): runs the given text through Query and returns its
  /// integer result.
  /// </summary>
  public class USpkFuncSqLiteQuery : IUFunction
  {

    #region COPY IUFunction

    // function name is stored as
    // lowercase wo' spaces
    public string FunctionName => "sqlitequery";

    // function, or expression?
    public bool IsFunction => true;

    // the function args
    public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

    public UFunctionFlags FunctionFlags => UFunctionFlags.None;

    // for both Expression and Function
    public bool IsFunctionDisposed { get; set; }

    // 1 dispose call
    public void FunctionDispose()
    {

      // a function can only be disposed once
      if (IsFunctionDisposed) return;
      IsFunctionDisposed = true;
    }

    // should an arg be computed?
    public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
    {

      // never!
      return new USv();
    }

    // executing the function
    public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
    {

      // interface
      if (args.Count != 2)
      {

        stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
        stack.ResetRetVar();
        return;
      }

      // get object - sqlite object always contains a database file
      USqLite m = args[0].GetSv(paramStack).GetObject<USqLite>();

      // Fault?
      if (m == null)
      {

        stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a SqLite ref", FunctionName);
        stack.ResetRetVar();
        return;
      }

      // get the name
      string z0 = args[1].GetSv(paramStack).ToString();

      // query the SQL
      int q = m.Query(z0);

      // set ret
      stack.SetRetVar(q);
    }

    #endregion
  }
}
