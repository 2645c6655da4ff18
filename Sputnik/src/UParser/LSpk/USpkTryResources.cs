/*
 * Evaluates a try statement's resource expressions when the statement starts and disposes the
 * resulting values when it ends. Begin fills SvList with one slot per expression, and End must
 * follow it.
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
public class USpkTryResources : USpkComputable
{
	public USpkComputableList Exprs;
	public USv[] SvList;

[Rule("<TryResources> ::= ~'(' <Expressions> ~')'")]
public USpkTryResources(USpkComputable expr)
{
	Exprs  = USpkComputableList.Parse(expr);
	SvList = null;
}

[Rule("<TryResources> ::= ")]
public USpkTryResources()
{
	Exprs  = new USpkComputableList();
	SvList = null;
}

public override IToken Token => this;
public override USpkComputableType Type => USpkComputableType.Generic;

public void Begin(UStack stack)
{
	// The array is allocated on the first Begin and reused afterwards.
	if (SvList == null)
		SvList = new USv[Exprs.Count];

	for (var i = 0; i < Exprs.Count; i++)
	{
		SvList[i] = Exprs[i].GetSv(stack);
	}
}

public void End(UStack stack)
{
	for (var i = 0; i < SvList.Length; i++)
	{
		if (SvList[i] == null) continue;
		USpk.DisposeSv(SvList[i]);
		// Clearing each slot makes a second End call skip values that were already disposed.
		SvList[i] = null;
	}
}

public override void Execute(UStack stack)
{
}

public override void Serialize(UByteBuffer stream)
{
	// Only the expressions are written, because SvList is runtime state that the next Begin
	// rebuilds.
	Exprs.Serialize(stream);
}

public override void Unserialize(UByteBuffer stream)
{
	Exprs.Unserialize(stream);
}
}
}
