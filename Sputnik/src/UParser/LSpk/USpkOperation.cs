/*
 * A binary expression node that holds a left operand, an operator token and a right operand, built
 * by the grammar reductions for the additive, append, multiplicative, equality, comparison, shift,
 * logical and bitwise levels. Execute evaluates the left side first. It then does one of three
 * things: it passes the operation to the left value's own IUOperable handler, it evaluates the
 * logical and/or forms itself, or it hands both values to USpkOperator.Operate. Each path leaves
 * its result on the stack through SetRetVar. Serialize and Unserialize handle the three parts in
 * the same order: left, operator, right.
 */
using System;
using LumenWorks.Framework.IO.Csv;
using System.Data;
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
    public class USpkOperation : USpkComputable
    {
        public USpkComputable Left;
        public USpkOperator Op;
        public USpkComputable Right;

        /// <summary>
        /// Every production is left-recursive, so a chain such as a - b - c groups as (a - b) - c,
        /// and the left operand of the outer node is itself an operation node.
        /// </summary>
        [Rule("<Op Add> ::= <Op Add> '+' <Op Mult>")]
        [Rule("<Op Add> ::= <Op Add> '-' <Op Mult>")]

        [Rule("<Op Append> ::= <Op Append> '..' <Op Add>")]
        [Rule("<Op Append> ::= <Op Append> '.' <Op Add>")]

        [Rule("<Op Mult> ::= <Op Mult> '*' <Op Unary>")]
        [Rule("<Op Mult> ::= <Op Mult> '/' <Op Unary>")]
        [Rule("<Op Mult> ::= <Op Mult> '%' <Op Unary>")]
        [Rule("<Op Mult> ::= <Op Mult> '**' <Op Unary>")]
        
        [Rule("<Op Equate> ::= <Op Equate> '===' <Op Compare>")]
        [Rule("<Op Equate> ::= <Op Equate> '==' <Op Compare>")]
        [Rule("<Op Equate> ::= <Op Equate> '!=' <Op Compare>")]
        [Rule("<Op Equate> ::= <Op Equate> '!==' <Op Compare>")]
        
        [Rule("<Op Equate> ::= <Op Equate> eqi <Op Compare>")]
        [Rule("<Op Equate> ::= <Op Equate> eq <Op Compare>")]
        [Rule("<Op Equate> ::= <Op Equate> neqi <Op Compare>")]
        [Rule("<Op Equate> ::= <Op Equate> neq <Op Compare>")]

        [Rule("<Op Compare> ::= <Op Compare> '<' <Op Shift>")]
        [Rule("<Op Compare> ::= <Op Compare> '>' <Op Shift>")]
        [Rule("<Op Compare> ::= <Op Compare> '<=' <Op Shift>")]
        [Rule("<Op Compare> ::= <Op Compare> '>=' <Op Shift>")]
        [Rule("<Op Compare> ::= <Op Compare> '<>' <Op Shift>")]
        [Rule("<Op Compare> ::= <Op Compare> '<=>' <Op Shift>")]
        [Rule("<Op Compare> ::= <Op Compare> gt <Op Shift>")]
        [Rule("<Op Compare> ::= <Op Compare> lt <Op Shift>")]
        [Rule("<Op Compare> ::= <Op Compare> gti <Op Shift>")]
        [Rule("<Op Compare> ::= <Op Compare> lti <Op Shift>")]
        [Rule("<Op Compare> ::= <Op Compare> gei <Op Shift>")]
        [Rule("<Op Compare> ::= <Op Compare> ge <Op Shift>")]
        [Rule("<Op Compare> ::= <Op Compare> lei <Op Shift>")]
        [Rule("<Op Compare> ::= <Op Compare> le <Op Shift>")]
        [Rule("<Op Compare> ::= <Op Compare> cmp <Op Shift>")]
        [Rule("<Op Compare> ::= <Op Compare> cmpi <Op Shift>")]
        [Rule("<Op Compare> ::= <Op Compare> lg <Op Shift>")]
        [Rule("<Op Compare> ::= <Op Compare> lgi <Op Shift>")]

        [Rule("<Op Shift> ::= <Op Shift> '>>' <Op Append>")]
        [Rule("<Op Shift> ::= <Op Shift> '>>>' <Op Append>")]
        [Rule("<Op Shift> ::= <Op Shift> '<<' <Op Append>")]
        [Rule("<Op Shift> ::= <Op Shift> '<<<' <Op Append>")]

        [Rule("<Op And> ::= <Op And> '&&' <Op Range>")]
        [Rule("<Op Or> ::= <Op Or> '||' <Op And>")]
        [Rule("<Op BinOR> ::= <Op BinOR> '|' <Op BinXOR>")]
        [Rule("<Op BinAND> ::= <Op BinAND> '&' <Op Equate>")]
        [Rule("<Op BinXOR> ::= <Op BinXOR> '^' <Op BinAND>")]
        public USpkOperation( USpkComputable left, USpkOperator op, USpkComputable right )
        {
            Left = left;
            Op = op;
            Right = right;
        }

        /// <summary>
        /// All three parts stay null until they are assigned, for example by Unserialize; Execute
        /// and Serialize dereference them, so they must be filled first.
        /// </summary>
        public USpkOperation(){
            Left = null;
            Op = null;
            Right = null;
        }

        public override IToken Token
        {
            // The node acts as its own token.
            get { return this; }
        }

        public override USpkComputableType Type
        {
            get { return USpkComputableType.Generic; }
        }

        public override void Execute(UStack stack )
        {
             USv right = null;
            // Left is always evaluated first; Right is evaluated only inside whichever branch
            // needs it, which fixes the order of side effects as left, then right.
            USv left = Left.GetSv( stack );
            var leftInterface = left.GetObject<IUOperable>();

            // When the left value's object implements IUOperable and accepts this operation type,
            // it takes over the whole operation, including whether to change itself, which is
            // decided by ModifyLeft; no other branch runs.
            if( leftInterface != null && leftInterface.IsOperable( Op.OpType ) )
            {
                right = Right.GetSv( stack );
                USv result = leftInterface.Operate( Op.OpType, right, Op.ModifyLeft );
                stack.SetRetVar( result );
                return;
            }

            switch( Op.OpType )
            {
                case UOperationType.OrEq:
                {
                    // C# || skips its right side when the left is true, so in `1 || f()` Right is
                    // never evaluated.
                    bool result = left.IsTrue() || Right.GetSv( stack ).IsTrue();
                    // The compound form stores the boolean into left itself and returns a clone of
                    // left; the plain form returns a fresh boolean value and leaves left
                    // unchanged.
                    if(Op.ModifyLeft )
                    {
                        left.SetValueBool( result );
                        stack.SetRetVar( left.Clone() );
                    } else 
                       stack.SetRetVar( new USv( result ) );
                } break;

                case UOperationType.AndEq:
                {
                    // && skips Right when left is false, so a false left never evaluates the right
                    // operand.
                    bool result = left.IsTrue() && Right.GetSv( stack ).IsTrue();
                    if(Op.ModifyLeft )
                    {
                        left.SetValueBool( result );
                        stack.SetRetVar( left.Clone() );
                    } else 
                       stack.SetRetVar( new USv( result ) );

                } break;


                // All other operators go here, including every comparison (their OpType is None),
                // and Right is always evaluated first.
                default:
                    right = Right.GetSv( stack );
                    Op.Operate( left, right, stack ); break;
            }
        }

        public override void Serialize(UByteBuffer stream)
        {
            // The write order must match Unserialize exactly, because each part is read back by
            // position.
            stream.AppendPBinaryN( Left.ToBinary() );
            stream.AppendPBinaryN( Op.ToBinary() ); 
            stream.AppendPBinaryN( Right.ToBinary() );
        }

        public override void Unserialize(UByteBuffer stream)
        {
            Left = USpkComputable.FromBinary( stream.ReadPBinaryN() );
            // The operator goes through the generic FromBinary decoder and is then cast; if the
            // decoded item is not a USpkOperator, the cast throws InvalidCastException.
            Op = (USpkOperator)(object)USpkComputable.FromBinary( stream.ReadPBinaryN() );
            Right = USpkComputable.FromBinary( stream.ReadPBinaryN() );
        }
    }
}
