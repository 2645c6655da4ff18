/*
 * Returns an array describing the token the interpreter is executing when the call is made. It
 * reads stack.Spk.CurrentToken and copies its grammar symbol fields and its source position fields
 * into named entries.
 */
namespace Sputnik.UParser.LSpk.LFunctions.LProgram {
    using System;
    using Sputnik.LEngine;
    using Sputnik.LEnums;
    using Sputnik.LInterfaces;

    /// <summary>
    /// Class USpkFuncLineInfo
    /// </summary>
    public class USpkFuncLineInfo : IUFunction {

        public USpkFuncLineInfo() {
        }

        public String FunctionName {
            get { return "lineinfo" ; }
        }

        public bool IsFunction {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs {
            get { return new USpkFunctionArgs(); }
        }

        public UFunctionFlags FunctionFlags {
            get { return UFunctionFlags.None; }
        }
 
        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose() {
            if (IsFunctionDisposed) {
                return;
            }
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
            return new USv();
        }

        /// <summary>
        /// Takes no arguments, and the count is not checked, so any arguments given are never
        /// evaluated.
        /// </summary>
        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            Sputnik.BSNParser.Parser.IToken tok = stack.Spk.CurrentToken;

            UAv ret = new UAv();
            ret.Set("SymbolName", new USv(tok.Symbol.Name));
            // The symbol kind is stored twice: as a number, with the enum cast to int and widened
            // to long, and as its enum name through ToString.
            ret.Set("SymbolKind", new USv((long)((int) tok.Symbol.Kind)));
            ret.Set("SymbolKindStr", new USv(tok.Symbol.Kind.ToString()));
            ret.Set("SymbolXmlName", new USv(tok.Symbol.XmlName));
            // The symbol index, and below it the column and line, are cast to long before being
            // wrapped in USv. PositionIndex is passed to USv without a cast.
            ret.Set("SymbolIndex", new USv((long)tok.Symbol.Index));
            ret.Set("SymbolInfo", new USv(tok.Symbol.ToString()));
            // The Position entries give the file name, column, index, line number, line text,
            // token text and the position's own ToString summary.
            ret.Set("PositionFileName", new USv(tok.Position.FileName));
            ret.Set("PositionColumn", new USv((long)tok.Position.Column));
            ret.Set("PositionIndex", new USv(tok.Position.Index));
            ret.Set("PositionLine", new USv((long)tok.Position.Line));
            ret.Set("PositionLineText", new USv(tok.Position.LineText));
            ret.Set("PositionText", new USv(tok.Position.Text));
            ret.Set("PositionInfo", new USv(tok.Position.ToString()));

            stack.SetRetVar(ret);
        }
    }
}
