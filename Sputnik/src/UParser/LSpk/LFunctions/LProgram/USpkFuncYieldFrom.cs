/*
 * Script function yieldfrom works inside a generator class instance, expanding one value into a
 * sequence and yielding each element in turn. Each element goes through the same steps as yield:
 * store it in ret, reset state to 0, then call the generator's Wait. Scalars yield once, text
 * yields per character, binary per byte and arrays per value. Objects go through the first of the
 * enumerable, iterator or generator interfaces they expose.
 */
using System.Collections.Generic;
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;
using Sputnik.LExtensions;
using System;
using Sputnik.UParser.LSpk.LInternalCode.LClasses;

namespace Sputnik.UParser.LSpk.LFunctions.LProgram
  {
  public class USpkFuncYieldFrom : IUFunction
    {
    public USpkFuncYieldFrom()
      {
      }

    public string FunctionName => "yieldfrom";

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
      // This is the same guard as yield: without a class instance whose template is a
      // USpkClassGenerator, only the return slot is reset.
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
      USv tryIn = stack.Spk.PopulateReturn(args,paramStack);
      USvType type = tryIn.Type;

      switch (type)
        {
        case USvType.Error:
        case USvType.Null:
          {
          // Error and Null both yield a single null.
          locals.Set("ret",new USv()); // null
          locals.Get("state").SetValueInt64(0);
          classGenerator.Wait(classInstance);
          break;
          }

        case USvType.Bool:
          {
          locals.Set("ret",tryIn.ToBool());
          locals.Get("state").SetValueInt64(0);
          classGenerator.Wait(classInstance);
          break;
          }

        case USvType.Char:
        case USvType.Int64:
        case USvType.UInt64:
        case USvType.Float:
        case USvType.Double:
        case USvType.String:
        case USvType.IntPtr:
        case USvType.UIntPtr:
          {
          // Numbers and strings are turned into text and yielded one char at a time. For example,
          // a value whose text is "123" yields '1', '2', '3', while an empty string yields
          // nothing.
          string text = tryIn.ToString();

          for (int i = 0; i < text.Length; i++)
            {
            char c = text[i];
            locals.Set("ret",new USv(c));
            locals.Get("state").SetValueInt64(0);
            classGenerator.Wait(classInstance);
            }

          break;
          }

        case USvType.Binary:
          {
          UByteString bytes = tryIn.ToBinary();

          // Each byte is yielded as a long rather than a char, so 0xFF becomes 255.
          foreach (byte b in bytes.Data)
            {
            locals.Set("ret",new USv((long)b));
            locals.Get("state").SetValueInt64(0);
            classGenerator.Wait(classInstance);
            }

          break;
          }

        case USvType.Array:
          {
          UAv array = tryIn.GetArray();

          // Only the values are yielded, in GetHash enumeration order, and the keys are dropped.
          foreach (KeyValuePair<string,USv> kv in array.GetHash())
            {
            locals.Set("ret",kv.Value);
            locals.Get("state").SetValueInt64(0);
            classGenerator.Wait(classInstance);
            }

          break;
          }

        case USvType.Object:
          {
          // Objects are checked in a fixed order: enumerable, then iterator, then generator. The
          // first match returns, and an object matching none yields nothing.
          IUEnumerable? enumerable = tryIn.GetObject<IUEnumerable>();

          if (enumerable != null && enumerable.IsIEnumerable())
            {
            bool dynamicObjArgs = enumerable.IsIEnumerableDynamic();

            foreach (object obj in enumerable.GetIEnumerable())
              {
              USv elem;

              // Items from a dynamic enumerable are wrapped in UDynamic inside a UOv. Existing USv
              // items pass through as they are, and anything else is wrapped in a new USv.
              if (dynamicObjArgs)
                elem = new USv(new UOv(new UDynamic(obj)));
              else if (obj is USv)
                elem = obj as USv;
              else
                elem = new USv(obj);

              locals.Set("ret",elem);
              locals.Get("state").SetValueInt64(0);
              classGenerator.Wait(classInstance);
              }

            return;
            }

          IUIterator? iterator = tryIn.GetObject<IUIterator>();

          if (iterator != null && iterator.IsIterator())
            {
            // IteratorRewind is called before the loop, and the loop ends once IteratorValid
            // returns false.
            iterator.IteratorRewind();

            while (iterator.IteratorValid())
              {
              locals.Set("ret",iterator.IteratorNext());
              locals.Get("state").SetValueInt64(0);
              classGenerator.Wait(classInstance);
              }

            return;
            }

          IUGenerator? generator = tryIn.GetObject<IUGenerator>();

          if (generator != null && generator.IsGenerator())
            {
            // A nested generator is rewound the same way and drained until GeneratorIsValid is
            // false.
            generator.GeneratorRewind();

            while (generator.GeneratorIsValid())
              {
              locals.Set("ret",generator.GeneratorNext());
              locals.Get("state").SetValueInt64(0);
              classGenerator.Wait(classInstance);
              }

            return;
            }

          break;
          }

        // Other types yield nothing and leave the return slot untouched.
        default:
          break;
        }
      }
    }
  }
