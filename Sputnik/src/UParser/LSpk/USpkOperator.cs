/*
 * An operator token, matched by the listed terminals, that turns its text into one of two things.
 * It is either a comparison kind (CmpType) or an arithmetic or assignment kind (OpType), and Init
 * never sets both. The plain and compound spellings share one OpType; for example "+" and "+="
 * both give PlusEq. Only ModifyLeft tells them apart, and it is true just for non-comparison text
 * ending in '='. Operate then compares the values, changes left in place, or works on a clone of
 * left, and puts the result on the stack. The derived fields are not serialized; Unserialize
 * rebuilds them by rerunning Init on the restored text.
 */
using LumenWorks.Framework.IO.Csv;
using Sputnik;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;
using Sputnik.BSNParser.Syntax;
using Sputnik.LBinary;
using Sputnik.LEnums;
using Sputnik.UParser.LSpk;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk
{
    [Terminal( "**" )]
    [Terminal( "^" )]
    [Terminal( "&" )]
    [Terminal( "|" )]
    [Terminal( "*" )]
    [Terminal( "/" )]
    [Terminal( "-" )]
    [Terminal( "+" )]
    [Terminal( "%" )]


    [Terminal( "+=" )]
    [Terminal( "-=" )]
    [Terminal( "*=" )]
    [Terminal( "**=" )]
    [Terminal( "/=" )]
    [Terminal( "%=" )]
    [Terminal( "^=" )]
    [Terminal( "&=" )]
    [Terminal( "|=" )]
    [Terminal( "&&=" )]
    [Terminal( "||=" )]
    [Terminal( ">>=" )]
    [Terminal( "<<=" )]
    [Terminal( ">>>=" )]
    [Terminal( "<<<=" )]
    [Terminal( "??=" )]
    [Terminal( "!!=" )]
    [Terminal( "=" )]
    [Terminal( ".=" )]
    [Terminal( "..=" )]

    [Terminal( "==" )]
    [Terminal( "===" )]
    [Terminal( "!=" )]
    [Terminal( "!==" )]
    [Terminal( "<>" )]
    [Terminal( ">=" )]
    [Terminal( "<=" )]
    [Terminal( "<=>" )]
    [Terminal( "<" )]
    [Terminal( ">" )]

    [Terminal( "&&" )]
    [Terminal( "||" )]
    [Terminal( ">>" )]
    [Terminal( "<<" )]
    [Terminal( ">>>" )]
    [Terminal( "<<<" )]

    [Terminal( "cmp" )]
    [Terminal( "cmpi" )]

    [Terminal( "eq" )]
    [Terminal( "eqi" )]

    [Terminal( "neq" )]
    [Terminal( "neqi" )]

    [Terminal( "gt" )]
    [Terminal( "lt" )]
    [Terminal( "ge" )]
    [Terminal( "le" )]
    [Terminal( "gti" )]
    [Terminal( "lti" )]
    [Terminal( "gei" )]
    [Terminal( "lei" )]
    [Terminal( "lg" )]
    [Terminal( "lgi" )]

    [Terminal( ".." )]
    [Terminal( "." )]
    public class USpkOperator : USpkToken
    {
        // OpType stays None for every comparison operator and for any text the switch does not
        // list.
        public UOperationType OpType;
        public UCompareType CmpType;
        // When true, Operate writes the result back into the left value instead of into a copy.
        public bool ModifyLeft;

        // Init is not run here, so the fields keep these defaults until text is set and Init is
        // called, as Unserialize does.
        public USpkOperator()
        {
            OpType = UOperationType.None;
            CmpType = UCompareType.None;
            ModifyLeft = true;
        }

        public USpkOperator(string value):
            base( value )
        {
            Init();
        }

        public void Init()
        {
            // These resets let Init be called again on the same instance without keeping earlier
            // results; the ModifyLeft value set here is always replaced at the end.
            ModifyLeft = true;
            OpType = UOperationType.None;
            CmpType = UCompareType.None;

            switch( Value )
            {
                case "==": CmpType = UCompareType.Equate ; break;
                case "===": CmpType = UCompareType.EquateStrict ; break;
                case "!=": CmpType = UCompareType.EquateNot ; break;
                case "!==": CmpType = UCompareType.EquateNotStrict ; break;
                case "<": CmpType = UCompareType.EquateLower; break;
                case ">": CmpType = UCompareType.EquateHigher ; break;
                case "<=": CmpType = UCompareType.EquateLowerOrEqual ; break;
                case ">=": CmpType = UCompareType.EquateHigherOrEqual ; break;
                case "<>": CmpType = UCompareType.EquateLowerOrHigher ; break;

                case "<=>": CmpType = UCompareType.Cmp ; break;
                case "eq": CmpType = UCompareType.StringEquate ; break;
                case "eqi": CmpType = UCompareType.StringEquateInsensitive ; break;
                case "neq": CmpType = UCompareType.StringNotEquate ; break;
                case "neqi": CmpType = UCompareType.StringNotEquateInsensitive ; break;
                case "cmp": CmpType = UCompareType.StringCmp ; break;
                case "cmpi": CmpType = UCompareType.StringCmpInsensitive ; break;

                case "lt": CmpType = UCompareType.StringLowerThan; break;
                case "gt": CmpType = UCompareType.StringGreaterThan ; break;
                case "le": CmpType = UCompareType.StringLowerOrEqual ; break;
                case "ge": CmpType = UCompareType.StringGreaterOrEqual ; break;
                case "lti": CmpType = UCompareType.StringLowerThanInsensitive ; break;
                case "gti": CmpType = UCompareType.StringGreaterThanInsensitive ; break;
                case "lei": CmpType = UCompareType.StringLowerOrEqualInsensitive ; break;
                case "gei": CmpType = UCompareType.StringGreaterOrEqualInsensitive ; break;

                case "lg": CmpType = UCompareType.StringLowerOrGreaterThan ; break;
                case "lgi": CmpType = UCompareType.StringLowerOrGreaterThanInsensitive ; break;

                // "=" ends in '=', so it gets ModifyLeft = true like the other assignment forms.
                case "=": OpType = UOperationType.Eq ; break;

                // "." appends like ".=", but ModifyLeft keeps the plain form from changing its
                // left operand.
                case ".":
                case ".=": OpType = UOperationType.AppendEq ; break;
                case "..":
                case "..=": OpType = UOperationType.AppendBackEq; break;

                case "+":
                case "+=": OpType = UOperationType.PlusEq ; break;
                case "-":
                case "-=": OpType = UOperationType.MinusEq ; break;
                case "*":
                case "*=": OpType = UOperationType.MultiplyEq ; break;
                case "/":
                case "/=": OpType = UOperationType.DivideEq ; break;
                case "**":
                case "**=": OpType = UOperationType.ExponentsEq ; break;
                case "%":
                case "%=": OpType = UOperationType.ModulusEq ; break;
                case "^":
                case "^=": OpType = UOperationType.BitwiseXorEq ; break;
                case "&":
                case "&=": OpType = UOperationType.BitwiseAndEq ; break;
                case "|":
                case "|=": OpType = UOperationType.BitwiseOrEq ; break;
                case "&&":
                case "&&=": OpType = UOperationType.AndEq ; break;
                case "||":
                case "||=": OpType = UOperationType.OrEq ; break;
                case ">>":
                case ">>=": OpType = UOperationType.BitwiseShiftRightEq ; break;
                // The case order here is reversed from its neighbours, but both spellings still
                // reach the same OpType.
                case ">>>=":
                case ">>>": OpType = UOperationType.BitwiseShiftRightUnsignedEq ; break;
                case "<<":
                case "<<=": OpType = UOperationType.BitwiseShiftLeftEq ; break;
                case "<<<":
                case "<<<=": OpType = UOperationType.BitwiseShiftLeftUnsignedEq ; break;
                case "??=": OpType = UOperationType.NullCoalescingEq ; break;
                case "!!=": OpType = UOperationType.NullForgivingEq ; break;

                default: OpType = UOperationType.None; break;
            }

            // For "+=", CmpType is None and the last char is '=', so the result is true; for "+"
            // it is false; "==" and "<=" also end in '=' but are comparisons, so they are false.
            if( CmpType == UCompareType.None && Value[ Value.Length -1 ] == '=' )
                ModifyLeft = true;
            else
                ModifyLeft = false;

        }

        // A comparison takes precedence and ignores OpType and ModifyLeft completely; its result
        // is a new value produced by USv.Compare.
        public void Operate( USv left, USv right, UStack stack )
        {
            if( CmpType != UCompareType.None )
            {
                USv result = USv.Compare( CmpType, left, right );
                stack.SetRetVar( result );
                return;
            }

            // For compound forms such as "+=", left is changed in place and a clone goes to the
            // stack, so the returned value is separate from the variable.
            if( ModifyLeft )
            {
                USv.DoOperation( left, right, OpType );
                stack.SetRetVar( left.Clone() );
                return;
            }

            // For plain forms such as "+", DoOperation works on a clone, so in `a + 1` the value
            // of a stays the same.
            USv val = left.Clone();
            USv.DoOperation( val, right,OpType );
            stack.SetRetVar( val );
        }

        public override void Unserialize( UByteBuffer stream )
        {
            // The base call restores the token text, and Init then derives CmpType, OpType and
            // ModifyLeft from it; without Init they would keep stale or default values.
            base.Unserialize(stream);
            Init();
        }

    }
}
