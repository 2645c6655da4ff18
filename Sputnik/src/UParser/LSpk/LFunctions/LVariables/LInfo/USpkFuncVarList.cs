/*
 * varlist(scope) returns an array describing the variables visible from the caller, keyed by
 * variable name. The scope number is truncated to a byte and matched against USpkVarScope: Any
 * gathers local and then global variables, while Local or Global reads a single table. PackVarInfo
 * turns each UVariableInfo into a nested array holding its type and scope, both as numbers and as
 * strings.
 */
using System;
using System.Collections.Generic;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LInfo
{
    public class USpkFuncVarList : IUFunction
    {
        public USpkFuncVarList()
        {
        }

        public string FunctionName => "varlist";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new();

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
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var av = new UAv();
            // ToInt32 followed by the byte cast keeps only the low 8 bits in an unchecked context,
            // so a scope of 257 is read as 1.
            var scope = (byte)args[0].GetSv(paramStack).ToInt32();
            switch ((USpkVarScope)scope)
            {
                case USpkVarScope.Any:
                    // Locals and globals go into the same result array keyed by name, locals
                    // first.
                    PackVarInfo(av, UVariableTable.GetLocalVarInfo(paramStack));
                    PackVarInfo(av, UVariableTable.GetGlobalVarInfo(paramStack));
                    break;
                case USpkVarScope.Local:
                    PackVarInfo(av, UVariableTable.GetLocalVarInfo(paramStack));
                    break;
                case USpkVarScope.Global:
                    PackVarInfo(av, UVariableTable.GetGlobalVarInfo(paramStack));
                    break;
                // An unknown scope resets the return slot and reports an error. Execution still
                // falls through to SetRetVar(av) below, so the caller gets the empty array.
                default:
                    stack.ResetRetVar();
                    stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() expects a valid scope", FunctionName);
                    break;
            }

            stack.SetRetVar(av);
        }

        /// <summary>
        /// Adds one entry per variable to av. Each entry is an array with Type, TypeStr, VarScope
        /// and VarScopeStr keys, plus IsObject for object-typed variables.
        /// </summary>
        private static void PackVarInfo(UAv av, List<UVariableInfo> info)
        {
            foreach (var value in info)
            {
                var v = new USv();
                v.SetValueArray();
                var bav = v.GetArray();
                // The type enum is narrowed to a byte and then widened to long, so it is stored as
                // a plain integer.
                bav.Set("Type", new USv((long)(byte)value.Type));
                bav.Set("TypeStr", new USv(USv.SvTypeToString((byte)value.Type)));
                // The IsObject key is only added for object-typed variables, and inside this
                // branch it always holds the string "true".
                if (value.Type == USvType.Object)
                {
                    bav.Set("IsObject", value.Type == USvType.Object ? new USv("true") : new USv("false"));
                }

                bav.Set("VarScope", new USv((long)(byte)value.Scope));
                bav.Set("VarScopeStr", new USv(UVariableTable.VarScopeToString(value.Scope)));
                // The entry is keyed by the variable's name as reported in UVariableInfo.
                av.Set(value.Name, new USv(bav));
            }
        }
    }
}
