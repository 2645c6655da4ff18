/*
 * Wraps a named macro whose value comes from one of three sources: a delegate called with the
 * stack, a custom macro asked for its value, or a stored value. Each constructor sets Type to
 * match the source it was given and nulls the other two fields. GetValue then dispatches on Type,
 * so Type and the filled field must stay in step. TypeToString and StringToType convert the kind
 * to and from a name.
 */
using System;
using Sputnik.LEngine;
using Sputnik.UParser.LSpk.LMacros.LCustom;

namespace Sputnik.UParser.LSpk.LMacros
{
    /// <summary>
    /// A macro that is defined internally rather than by scripting.
    /// </summary>
    public class USpkInternalMacro
    {
        public string Name;
        public string Description;
        /// <summary>
        /// Selects which of Function, Custom or Sv GetValue reads; changing it without also setting
        /// that field leaves GetValue using a null field.
        /// </summary>
        public USpkInternalMacroType Type;
        public Func<UStack, USv> Function;
        public USpkCustomMacro Custom;
        public USv Sv;

        public USpkInternalMacro(string name, string description, Func<UStack, USv> function)
        {
            Name = name;
            Description = description;
            Function = function;

            Type = USpkInternalMacroType.Function;
            Custom = null;
            Sv = null;
        }

        public USpkInternalMacro(string name, string description, USpkCustomMacro custom)
        {
            Name = name;
            Description = description;
            Function = null;

            Type = USpkInternalMacroType.Custom;
            Custom = custom;
            Sv = null;
        }

        public USpkInternalMacro(string name, string description, USv sv)
        {
            Name = name;
            Description = description;
            Function = null;

            Type = USpkInternalMacroType.Sv;
            Custom = null;
            Sv = sv;
        }

        /// <summary>
        /// Function and Custom results are returned as produced, while the stored Sv is returned
        /// through Clone() on every read; any other Type yields a new empty USv.
        /// </summary>
        public USv GetValue(UStack stack)
        {
            switch (Type)
            {
                case USpkInternalMacroType.Function:
                    return Function(stack);
                case USpkInternalMacroType.Custom:
                    return Custom.GetSv(stack);
                case USpkInternalMacroType.Sv:
                    return Sv.Clone();
                default:
                    return new USv();
            }
        }

        /// <summary>
        /// Sv maps to "SV" in upper case, which is the spelling StringToType expects back.
        /// </summary>
        public static string TypeToString(USpkInternalMacroType type)
        {
            switch (type)
            {
                case USpkInternalMacroType.Function:
                    return "Function";
                case USpkInternalMacroType.Custom:
                    return "Custom";
                case USpkInternalMacroType.Sv:
                    return "SV";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "Sv" or "function" give Unknown rather than a
        /// real kind.
        /// </summary>
        public static USpkInternalMacroType StringToType(string type)
        {
            switch (type)
            {
                case "Function":
                    return USpkInternalMacroType.Function;
                case "Custom":
                    return USpkInternalMacroType.Custom;
                case "SV":
                    return USpkInternalMacroType.Sv;
                default:
                    return USpkInternalMacroType.Unknown;
            }
        }
    }
}
