/*
 * Represents a select block by wrapping a USpkSwitch of type Select, which tests each case
 * expression for truth instead of comparing it with a value. Execution and serialization both go
 * straight to that switch.
 */
using System;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;
using Sputnik.LBinary;
using Sputnik.LEngine;

namespace Sputnik.UParser.LSpk
{
    public class USpkSelect : USpkComputable
    {
        public USpkSwitch MySwitch;

        [Rule("<Normal Stm> ::= ~Select ~'{' <Case List> ~'}'")]
        public USpkSelect(USpkCaseList cases)
        {
            // No comparison expression is given, so the switch's Cmp stays null.
            this.MySwitch = new USpkSwitch(USpkSwitch.USpkSwitchType.Select, cases);
        }

        public USpkSelect()
        {
            this.MySwitch = null;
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
            this.MySwitch.Execute(stack);
        }

        public override void Serialize(UByteBuffer stream)
        {
            // The whole switch is nested as one binary value, which Unserialize reads back with
            // FromBinary.
            stream.AppendPBinaryN(this.MySwitch.ToBinary());
        }

        public override void Unserialize(UByteBuffer stream)
        {
            this.MySwitch = USpkComputable.FromBinary<USpkSwitch>(stream.ReadPBinaryN());
        }
    }
}
