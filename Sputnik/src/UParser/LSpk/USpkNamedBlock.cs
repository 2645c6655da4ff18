/*
 * Runs a labelled statement list and handles loop-control flags aimed at its label. A continue to
 * the label reruns the list from the start, and a break to the label ends it; both clear the
 * handler. Flags aimed elsewhere, and all other flags, are left set for enclosing code.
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
public class USpkNamedBlock : USpkComputable
{
	public USpkIdentifier Identifier;
	public USpkComputableList ComputableList;
	public string Label;

[Rule("<Stm> ::= Identifier ~':' <Block>")]
[Rule("<Stm> ::= Identifier ~':' ';'")]
public USpkNamedBlock(USpkIdentifier identifier, USpkComputable block)
{
	Identifier = identifier;
	ComputableList = USpkComputableList.Parse(block);
	Init();
}

public USpkNamedBlock()
{
	Identifier = null;
	ComputableList = new USpkComputableList();
}

public override IToken Token => this;
public override USpkComputableType Type => USpkComputableType.NamedBlock;

/// <summary>
/// Label is cached from the identifier here, so Init must run again whenever Identifier changes, as
/// Unserialize does.
/// </summary>
public void Init()
{
	Label = Identifier.GetValue();
}

public override void Execute(UStack stack)
{
	while (true)
	{
		stack.Spk.Execute(stack, ComputableList);

		switch (stack.Handler.Flag)
		{
			case UStackFlag.Continue when stack.Handler.ContinueTo == Label:
				stack.Handler.Reset();
				continue;
			case UStackFlag.Break:
				if (stack.Handler.BreakTo == Label) stack.Handler.Reset();
				break;
		}

		break;
	}
}

public override void Serialize(UByteBuffer stream)
{
	stream.AppendPBinaryN(Identifier.ToBinary());
	ComputableList.Serialize(stream);
}

public override void Unserialize(UByteBuffer stream)
{
	Identifier = FromBinary<USpkIdentifier>(stream.ReadPBinaryN());
	ComputableList.Unserialize(stream);
	Init();
}
}
}
