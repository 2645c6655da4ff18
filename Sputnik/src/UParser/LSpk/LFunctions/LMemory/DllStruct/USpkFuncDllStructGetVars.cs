/*
 * Script function that describes every field of a struct instance as a nested array of properties.
 * It walks the definition's StructItems in order. For each field it builds an array holding the
 * name, type, array flag, size, position and absolute pointer text, then stores it in the outer
 * array under the field's name. If the argument does not wrap a UDllStruct, the return value is
 * cleared.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LMarshal;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using static Sputnik.LMarshal.UDllStructManager;

namespace Sputnik.UParser.LSpk.LFunctions.LMemory.DllStruct
{
    public class USpkFuncDllStructGetVars : IUFunction
    {
        public string FunctionName => @"dllstructgetvars";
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
            // Exactly one argument, the struct instance, is accepted.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, @"%s() requires 1 param", FunctionName);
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

            // pos adds up the sizes of the fields already visited.
            var pos = 0;

            // The outer array maps each field name to that field's property array.
            var ret = new UAv();
            
            // StructItems comes from the shared definition, so the order of entries follows the
            // definition.
            foreach (var item in dllStruct.Base.StructItems)
            {
                var isArray = item.IsArray;
                // A non-empty StructName marks a field whose type is another struct; only those
                // fields get a StructName entry.
                var isStruct = !string.IsNullOrEmpty(item.StructName);

                // Location is already the field's offset from the struct start (0 for every field
                // of a union), so the pointer is the base plus Location.
                var ptr = new IntPtr(dllStruct.StructPtr.ToInt64() + item.Location);

                var array = new USv();
                // SetValueArray turns the fresh USv into an array before GetArray is called, so
                // arrayData is the array stored in this value.
                array.SetValueArray();
                var arrayData = array.GetArray();
                arrayData.Set(@"Name", new USv(item.Name));
                if (isStruct)
                    arrayData.Set(@"StructName", (object)item.StructName);
                arrayData.Set(@"Type", new USv(item.VType.ToString()));
                // The flag is stored as the text "true" or "false", not as a boolean value.
                arrayData.Set(@"IsArray", new USv(isArray ? @"true" : @"false"));
                if (isArray)
                    arrayData.Set(@"ArraySize", new USv((long)item.ArraySize));
                if (item.Location != -1)
                    arrayData.Set(@"Position", new USv((long)item.Location));
                // Size is the field's TotalBytes, so for an array field it covers all elements.
                arrayData.Set(@"Size", new USv((long)item.TotalBytes));
                // For example, a base of 0x1000 with Location 8 gives the text "0x1008",
                // upper-case hex with no padding.
                arrayData.Set(@"Pointer", new USv(@"0x" + ptr.ToString(@"X")));

                // Each entry is keyed by the field's Name.
                ret.Set(item.Name, array);

                pos += item.TotalBytes;
            }

            stack.SetRetVar(ret);
        }
    }

}
