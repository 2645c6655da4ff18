/*
 * Holds one catch clause: the exceptions it takes and the variable it binds, the block to run, and
 * an optional when filter in Cmp. It does nothing when executed, because USpkTry reads these
 * fields, tests Cmp and runs Block itself.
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
public class USpkTryCatch : USpkComputable
{
	public USpkTryException Exception;
	public USpkBlock Block;
	public USpkComputable Cmp;

[Rule("<Catch> ::= ~Catch <Exception> <Block>")]
public USpkTryCatch(USpkTryException exception, USpkBlock block)
{
	Exception = exception;
	Block     = block;
	Cmp       = null;
}

[Rule("<Catch> ::= ~Catch <Exception> ~When ~'(' <Expression> ~')' <Block>")]
public USpkTryCatch(USpkTryException exception, USpkComputable cmp, USpkBlock block) : this(exception, block)
{
	Cmp = cmp;
}

public USpkTryCatch()
{
	Exception = null;
	Block     = null;
	Cmp       = null;
}

public override IToken Token => this;
public override USpkComputableType Type => USpkComputableType.Generic;

public override void Execute(UStack stack)
{
}

/// <summary>
/// Exception and Block are written with ToBinary and must be set. Cmp uses the safe form because a
/// clause without a filter leaves it null.
/// </summary>
public override void Serialize(UByteBuffer stream)
{
	stream.AppendPBinaryN(Exception.ToBinary());
	stream.AppendPBinaryN(Block.ToBinary());
	stream.AppendPBinaryN(ToBinarySafe(Cmp));
}

public override void Unserialize(UByteBuffer stream)
{
	Exception = FromBinary<USpkTryException>(stream.ReadPBinaryN());
	Block     = FromBinary<USpkBlock>(stream.ReadPBinaryN());
	Cmp       = FromBinarySafe(stream.ReadPBinaryN());
}
}
}
