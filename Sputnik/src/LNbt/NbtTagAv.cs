/*
 * Wraps a UAv value as a named tag with type id 22. Load and Write move it through UByteBuffer as
 * one octet block.
 */
using Sputnik.LEngine;
using Sputnik.LBinary;
using System;

namespace Sputnik.LNbt
{
    public class NbtTagAv : NbtBase
    {
        public UAv Data;
        public NbtTagAv():base(null){Data = new UAv();}
        public NbtTagAv(String name):base(name){Data = new UAv();}
        public NbtTagAv(String name, UAv data):base(name){ Data = data;}
        /// <summary>
        /// Load replaces Data with a UAv parsed from the next octet block. Like Write, it passes
        /// null as the second argument.
        /// </summary>
        public override void Load (UByteBuffer stream) { Data = UAv.UnserializeOctets(stream.ReadOctets(), null); }
        public override void Write (UByteBuffer stream) { stream.AppendOctets(Data.SerializeOctets(null)); }
        public override Byte GetId() { return 22; }
        public override String ToString() { return "[" + Data.Count + " svs]"; }
        /// <summary>
        /// The copy gets Data.Clone() rather than the same UAv reference.
        /// </summary>
        public override NbtBase Copy() { return new NbtTagAv(GetName(), Data.Clone()); }
    }
}
