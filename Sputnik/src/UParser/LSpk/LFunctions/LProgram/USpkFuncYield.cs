/*
 * Script function yield works inside a generator class instance. It stores the value built from
 * its arguments in the instance's ret local, resets its state local to 0, and then hands the
 * instance to the generator's Wait.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;
using Sputnik.LUtils;
using Sputnik.UParser.LSpk.LInternalCode.LClasses;

namespace Sputnik.UParser.LSpk.LFunctions.LProgram
  {
  public class USpkFuncYield : IUFunction
    {
    public USpkFuncYield()
      {
      }

    public string FunctionName => "yield";

    public bool IsFunction => true;

    public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

    public UFunctionFlags FunctionFlags => UFunctionFlags.None;

    public bool IsFunctionDisposed { get; set; }

    public void FunctionDispose ()
      {
      if (IsFunctionDisposed)
        return;
      IsFunctionDisposed = true;
      }

    public USv FunctionGetDefaultArg (int index,UStack paramStack,UStack stack)
      {
      return new USv();
      }

    public void FunctionExecute (USpkComputableList args,UStack paramStack,UStack stack)
      {
      // @this must hold a class instance whose template is a USpkClassGenerator. Otherwise the
      // call only resets the return slot and raises no error.
      USpkClassInstance classInstance = UVariableTable.GetSvLocal("@this",stack).GetObject<USpkClassInstance>();

      if (classInstance == null || !classInstance.IsClass())
        {
        stack.ResetRetVar();
        return;
        }

      USpkClassGenerator? classGenerator = classInstance.Template as USpkClassGenerator;

      if (classGenerator == null)
        {
        stack.ResetRetVar();
        return;
        }

      UAv locals = classInstance.GetLocals();
      // PopulateReturn builds one value from the argument list. Both ret and state are written
      // before Wait is called on the instance.
      USv tryIn = stack.Spk.PopulateReturn(args,paramStack);
      locals.Set("ret",tryIn);
      locals.Get("state").SetValueInt64(0);
      classGenerator.Wait(classInstance);
      }
    }
  }
