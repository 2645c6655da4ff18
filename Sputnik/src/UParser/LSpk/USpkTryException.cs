/*
 * Describes what a catch clause takes: an optional class name and an optional variable to bind the
 * exception to. An empty ClassName makes the clause a catch-all in USpkTry, and UseException
 * records whether a variable was given.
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
public class USpkTryException : USpkComputable
{
	public USpkSv Sv;
	public bool UseException;
	public string ClassName;

[Rule("<Exception> ::= ~'(' Identifier ~')'")]
[Rule("<Exception> ::= ")]
[Rule("<Exception> ::= ~'(' Identifier SV ~')'")]
public USpkTryException(USpkIdentifier firstParam, USpkSv sv)
{
	Sv = sv;
	UseException = sv != null;
	ClassName = firstParam != null ? firstParam.GetValue() : "";

	// A variable variable is reported as a parse error, but only when UParserInfo.Spk is set.
	if (UseException && sv != null && sv.IsVariableVariable && UParserInfo.Spk != null)
	{
		UParserInfo.Spk.ThrowParseException(
			"Can't use Variable Variables as an exception catch variable (Name: " + Sv.ValueOrig + ")");
	}
}

public USpkTryException()
{
	Sv           = null;
	UseException = false;
	ClassName    = "";
}

public override IToken Token => this;
public override USpkComputableType Type => USpkComputableType.Generic;

public override void Execute(UStack stack)
{
}

public override void Serialize(UByteBuffer stream)
{
	stream.AppendPBinaryN(ToBinarySafe(Sv));
	// The flag is stored as one packed byte, 1 or 0, between the variable and the class name.
	// Unserialize reads the three back in the same order.
	stream.AppendPack('C', UseException ? 1 : 0);
	stream.AppendPStringN(ClassName);
}

public override void Unserialize(UByteBuffer stream)
{
	Sv           = FromBinarySafe<USpkSv>(stream.ReadPBinaryN());
	UseException = stream.ReadUnpack('C').ToByte() != 0;
	ClassName    = stream.ReadPStringN();
}
}
}
