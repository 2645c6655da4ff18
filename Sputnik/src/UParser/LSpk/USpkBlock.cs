/*
 * Holds a brace-delimited statement list, runs it through the engine's executor on the shared
 * stack, and serializes it as one nested binary record that Unserialize reads back into a
 * USpkStmList.
 */
using System.Collections.Generic;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;
using Sputnik.BSNParser.Utils;
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LInterfaces;
using Sputnik.UParser.LSpk;

namespace Sputnik.UParser.LSpk {
public class USpkBlock : USpkComputable
{
	public USpkStmList StmList;

[Rule("<Block> ::= ~'{' <Stm List> ~'}'")]
public USpkBlock(USpkStmList stmList)
{
	StmList = stmList;
}

public USpkBlock()
{
	StmList = new USpkStmList();
}

public override IToken Token => this;
public override USpkComputableType Type => USpkComputableType.Generic;

public override void Execute(UStack stack)
{
	stack.Spk.Execute(stack, StmList.ComputableList);
}

public override void Serialize(UByteBuffer stream)
{
	stream.AppendPBinaryN(StmList.ToBinary());
}

public override void Unserialize(UByteBuffer stream)
{
	// The cast assumes the record was written by Serialize above; a record of another node type
	// here would fail the cast.
	StmList = (USpkStmList) FromBinary(stream.ReadPBinaryN());
}
}
}
