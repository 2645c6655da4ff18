/*
 * Collects the catch clauses of one try statement into a flat list in source order, building it up
 * from the right-recursive <Catchs> rule. It runs nothing itself and serializes only the list.
 */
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
public class USpkTryCatchList : USpkComputable
{
	public USpkComputableList Catches;

[Rule("<Catchs> ::= <Catch> <Catchs>")]
public USpkTryCatchList(USpkComputable ct, USpkComputable cts)
{
	if (Catches == null)
		Catches = new USpkComputableList();
	if (ct == null)
		return;

	if (ct is USpkTryCatch)
		Catches.Add(ct as USpkTryCatch);
	if (cts is USpkTryCatch)
		Catches.Add(cts as USpkTryCatch);

	// For clauses A, B and C, the inner node first holds [B, C]. The outer node then inserts A at
	// the front and shares that same list object, giving [A, B, C].
	if (cts is USpkTryCatchList catchList)
	{
		if (catchList.Catches == null)
			catchList.Catches = new USpkComputableList();

		catchList.Catches.Insert(0, ct as USpkTryCatch);
		Catches = catchList.Catches;
	}
}

public USpkTryCatchList()
{
	Catches = new USpkComputableList();
}

public override IToken Token => this;
public override USpkComputableType Type => USpkComputableType.Generic;

public override void Execute(UStack stack)
{
}

public override void Serialize(UByteBuffer stream)
{
	Catches.Serialize(stream);
}

public override void Unserialize(UByteBuffer stream)
{
	Catches.Unserialize(stream);
}
}
}
