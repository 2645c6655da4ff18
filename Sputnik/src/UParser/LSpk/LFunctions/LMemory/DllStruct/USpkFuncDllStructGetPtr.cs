/*
 * Script function that computes addresses inside a struct instance. With only the instance it
 * returns the base StructPtr. Given a field name, it adds that field's Location. Given an index as
 * well, it also adds ObjectSize times the index. The field is found with GetVarInfo; if the lookup
 * fails, the error is reported and the base pointer is returned.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LMarshal;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using static Sputnik.LMarshal.UDllStructManager;

namespace Sputnik.UParser.LSpk.LFunctions.LMemory.DllStruct
{
    public class USpkFuncDllStructGetPtr : IUFunction
    {
        public string FunctionName => @"dllstructgetptr";
        public bool IsFunction => true;
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
                return;

            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // One, two or three arguments, meaning instance, then field name, then element index.
            if (args.Count != 1 && args.Count != 2 && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, @"%s() requires 1, 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var sv = args[0].GetSv(paramStack);
            var dllStruct = sv.GetObject<UDllStruct>();
            if (dllStruct == null)
            {
                stack.ResetRetVar();
                return;
            }

            // With only the instance, the struct's own base address is the answer, and no field
            // lookup is done.
            if (args.Count == 1)
            {
                stack.SetRetVar(dllStruct.StructPtr);
                return;
            }

            var elementName = args[1].GetSv(paramStack).ToString();
            UDllStructItemInfo info;
            string err;
            // GetVarInfo supplies both Location, the byte offset from the start of the struct, and
            // ObjectSize, the size of one element, which the arithmetic below uses.
            info = dllStruct.GetVarInfo(elementName, out err);
            // A failed lookup reports the error but still returns the base pointer instead of
            // clearing the return value.
            if (info == null || err != null)
            {
                stack.Handler.ThrowException(UError.ObjectNull, @"%s() Could not get element reason: %s", FunctionName, err);
                stack.SetRetVar(dllStruct.StructPtr);
                return;
            }

            // The count has already been limited to 1 through 3, and 1 returned earlier, so only
            // these two cases can occur.
            switch (args.Count)
            {
                case 2:
                    // For example, with StructPtr 0x1000 and Location 8, the result is 0x1008.
                    stack.SetRetVar(new IntPtr(dllStruct.StructPtr.ToInt64() + info.Location));
                    break;
                case 3:
                    // This uses an explicit (int) conversion instead of ToInt32, and the index
                    // goes into the arithmetic as given.
                    var index = (int)args[2].GetSv(paramStack);
                    // For example, with StructPtr 0x1000, Location 8, ObjectSize 4 and index 2,
                    // the result is 0x1000 + 8 + 8 = 0x1010.
                    stack.SetRetVar(new IntPtr(dllStruct.StructPtr.ToInt64() + info.Location + info.ObjectSize * index));
                    break;
            }
        }
    }

}
