/*
 * Marks an index operand with a caret so that the enclosing bracket indexer counts from the end.
 * USpkOpArrayIndex checks for this type during its mode selection and applies the subtraction
 * itself. Evaluating this node only yields the operand's value, and executing it on its own does
 * nothing.
 */
using System;
using LumenWorks.Framework.IO.Csv;
using Newtonsoft.Json.Linq;
using System.Data.SQLite;
using System.Data;
using LumenWorks.Framework.IO.Csv;
using Sputnik.BSNParser.Semantic;
using Sputnik.BSNParser.Parser;
using Sputnik.LBinary;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LMath;
using Sputnik.LEngine;

namespace Sputnik.UParser.LSpk
{
    public class USpkOpArrayIndexFromEnd : USpkComputable
    {
        public USpkComputable VStm;
        
        [Rule("<Op Unary> ::= ~'^' <Op Unary>")]
        public USpkOpArrayIndexFromEnd(USpkComputable vStm)
        {
            VStm = vStm;
        }

        public USpkOpArrayIndexFromEnd()
        {
            VStm = null;
        }

        public override IToken Token
        {
            get
            {
                return this;
            }
        }

        public override USpkComputableType Type
        {
            get
            {
                return USpkComputableType.Generic;
            }
        }

        public override USv GetSv(UStack stack)
        {
            // Returns the raw operand; an index of ^2 evaluates to 2, and the indexer turns it
            // into length minus 2.
            return VStm.GetSv(stack);
        }

        /// <summary>
        /// Leaves the stack's return variable untouched.
        /// </summary>
        public override void Execute(UStack stack)
        {
        }

        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPBinaryN(VStm.ToBinary());
        }

        public override void Unserialize(UByteBuffer stream)
        {
            VStm = (USpkComputable)FromBinary(stream.ReadPBinaryN());
        }
    }
}
