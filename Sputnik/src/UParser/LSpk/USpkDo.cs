/*
 * Runs a do-while or do-until statement through a wrapped USpkWhile with DoFirst set, so the body
 * runs once before the condition is first tested. Execution and serialization both go straight to
 * that loop.
 */
using System;
using Sputnik.BSNParser.Semantic;
using Sputnik.BSNParser.Parser;
using Sputnik.LEngine;
using Sputnik.LBinary;

namespace Sputnik.UParser.LSpk {
	public class USpkDo : USpkComputable {
		public USpkWhile VWhile;

		[Rule("<Normal Stm> ::= ~Do <Stm> While ~'(' <Arg> ~')'")]
		[Rule("<Normal Stm> ::= ~Do <Stm> Until ~'(' <Arg> ~')'")]
		public USpkDo(USpkComputable decl, USpkToken type, USpkComputable cmp) {
			// The object initializer runs after the USpkWhile constructor has called Init, which
			// clears DoFirst, so the flag keeps its value here.
			VWhile = new USpkWhile(type, cmp, decl) {
				DoFirst = true,
			};
		}
		public USpkDo() {
			VWhile = null;
		}

		public override IToken Token {
			get { return this; }
		}
		public override USpkComputableType Type {
			get { return USpkComputableType.Generic; }
		}

		public override void Execute(UStack stack) {
			VWhile.Execute(stack);
		}

		public override void Serialize(UByteBuffer stream) {
			stream.AppendPBinaryN(VWhile.ToBinary());
		}

		public override void Unserialize(UByteBuffer stream) {
			VWhile = USpkComputable.FromBinary<USpkWhile>(stream.ReadPBinaryN());
			VWhile.Init();
			// This must come after Init, because Init resets DoFirst to false.
			VWhile.DoFirst = true;
		}
	}
}
