/*
 * Holds one case of a switch or select block: the expressions it is tested against, its statement
 * body, an optional name that jumps can aim at, and whether it is the default. Executing it does
 * nothing, because USpkSwitch reads Cmp and StmList and runs the body itself. Serialize and
 * Unserialize write and read the fields in the same order.
 */
using System;
using System.Collections.Generic;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;
using Sputnik.LBinary;
using Sputnik.LEngine;

namespace Sputnik.UParser.LSpk
{
    public class USpkCase : USpkComputable
    {
        /// <summary>
        /// Built by USpkComputableList.Parse from the case's expressions. The switch loops over its
        /// Computables, so when the list is empty the body is never run from the case scan.
        /// </summary>
        public USpkComputableList Cmp;

        public USpkStmList StmList;

        public USpkComputableList CaseList;

        /// <summary>
        /// Identifier from the CaseId form. USpkSwitch compares a jump target with it exactly, case
        /// included. It is empty for the other forms.
        /// </summary>
        public string Name;

        public bool IsDefault;

        [Rule("<Case> ::= ~Case <Expressions> ~':' <Stm List>")]
        public USpkCase(USpkComputable cmp, USpkStmList stmList)
        {
            this.Cmp = USpkComputableList.Parse(cmp);
            this.StmList = stmList;
            if (this.CaseList == null)
            {
                this.CaseList = new USpkComputableList();
            }
            this.Name = "";
            this.IsDefault = false;
        }

        [Rule("<Case> ::= ~CaseId Identifier <Expressions> ~':' <Stm List>")]
        public USpkCase(USpkIdentifier id, USpkComputable cmp, USpkStmList stmList)
            : this(cmp, stmList)
        {
            this.Name = id.GetValue();
        }

        [Rule("<Case> ::= ~Default ~':' <Stm List>")]
        public USpkCase(USpkStmList stmList)
            : this(null, stmList)
        {
            // Runs after the chained constructor, so the default form gets IsDefault true and
            // passes null to Parse for its expressions.
            this.IsDefault = true;
        }

        public USpkCase()
        {
            this.Name = "";
            this.IsDefault = false;
            this.Cmp = new USpkComputableList();
            this.CaseList = new USpkComputableList();
            this.StmList = null;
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

        public override void Execute(UStack stack)
        {
        }

        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPStringN(this.Name);
            stream.AppendPack('C', this.IsDefault ? 1 : 0);
            this.Cmp.Serialize(stream);
            this.CaseList.Serialize(stream);
            stream.AppendPBinaryN(this.StmList.ToBinary());
        }

        public override void Unserialize(UByteBuffer stream)
        {
            // Reads back in the order Serialize wrote. Cmp and CaseList are filled in place, so
            // they must already exist, as the parameterless constructor ensures.
            this.Name = stream.ReadPStringN();
            this.IsDefault = (stream.ReadUnpack('C').ToByte() != 0);
            this.Cmp.Unserialize(stream);
            this.CaseList.Unserialize(stream);
            this.StmList = USpkComputable.FromBinary<USpkStmList>(stream.ReadPBinaryN());
        }
    }
}
