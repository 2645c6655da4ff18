/*
 * Gives scripts an arbitrary-precision integer class named "BigInt", whose value lives as a
 * UBigInt in each instance's "@data" local variable. GetInt reads that value through GetVar, and
 * SetInt always stores a fresh USv in its place. Operator hooks send their operand and an in-place
 * flag to DoOperation. DoOperation either overwrites the receiver or fills a new instance from
 * NewCls, and computes the result with DoOperationActual on BigInteger. Most named methods share
 * one pattern: the shorter argument list changes and returns the receiver, and one extra argument
 * computes from the arguments alone into a new instance. Only instances whose class name is
 * exactly "bigint" count as BigInt operands; any other value goes through a UBigInt conversion
 * call.
 */
using System;
using System.Numerics;
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LMath;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LInternalCode.LClasses;

public class USpkClassBigInt : USpkClass
{
	public USpkClassBigInt()
		: base(new USpkIdentifier("BigInt"))
	{
		// Registers this class's public methods with the script class through the shared helper.
		USpkClassUtils.AddFuncs(this);
	}

	public USv GetVar(USpkClassInstance cls)
	{
		USv uSv = cls.GetLocalVar("@data");
		if (IsBaseClass(cls) && !uSv.ObjectIs<UBigInt>())
		{
			uSv.SetValueObject(new UOv(UBigInt.Zero));
		}
		return uSv;
	}

	/// <summary>
	/// Every read of the current value goes through here, so the base-class zero default applies to
	/// all methods below.
	/// </summary>
	public UBigInt GetInt(USpkClassInstance cls)
	{
		return GetVar(cls).GetObject<UBigInt>();
	}

	public void SetInt(USpkClassInstance cls, UBigInt x)
	{
		cls.SetLocalVar("@data", new USv(new UOv(x)));
	}

	/// <summary>
	/// Wraps a raw BigInteger in a new UBigInt before storing it; the operator and math methods use
	/// this overload.
	/// </summary>
	public void SetInt(USpkClassInstance cls, BigInteger x)
	{
		cls.SetLocalVar("@data", new USv(new UOv(new UBigInt(x))));
	}

	/// <summary>
	/// Returns the instance only when the value holds a class instance whose class name is exactly
	/// "bigint". Anything else gives null, including instances of classes with another name, and
	/// callers then treat the value as something to convert.
	/// </summary>
	public USpkClassInstance GetCls(USv sv)
	{
		USpkClassInstance uSpkClassInstance = sv.GetObject<USpkClassInstance>();
		if (uSpkClassInstance == null || !uSpkClassInstance.IsClass())
		{
			return null;
		}
		return uSpkClassInstance.GetClassName() switch
		{
			"bigint" => uSpkClassInstance, 
			_ => null, 
		};
	}

	/// <summary>
	/// Builds a fresh instance from cls's own template, passing a null argument list, on a new
	/// stack that the using block disposes once the call returns. A derived template therefore
	/// yields another instance of that template.
	/// </summary>
	public USpkClassInstance NewCls(USpkClassInstance cls)
	{
		using UStack stack = cls.Stack.Spk.NewStack();
		// A result that is not a class instance, or fails IsClass, gives null. Callers pass that
		// null straight to SetInt.
		if ((cls.Stack.Spk.NewClass(cls.Template, stack, (USpkComputableList)null) as USpkClassInstance) is USpkClassInstance uSpkClassInstance && uSpkClassInstance.IsClass())
		{
			return uSpkClassInstance;
		}
		return null;
	}

	/// <summary>
	/// Shared body of all compound-assignment operator hooks. args[0] is the right operand and
	/// args[1] is read as the in-place flag.
	/// </summary>
	public USv DoOperation(USpkClassInstance cls, UOperationType op, params USv[] args)
	{
		USv uSv = args.Index(0);
		bool inPlace = args.Index(1).ToBool();
		// A non-null cls2 means the operand is itself a "bigint" instance and its stored value is
		// used. Otherwise UBigInt.SvToBigInt converts the raw value.
		USpkClassInstance cls2 = GetCls(uSv);
		UOv result = null;
		// In place, the receiver is overwritten and returned itself. Example: receiver 7, operand
		// 3, MinusEq gives receiver 4.
		if (inPlace)
		{
			if (cls2 != null)
			{
				UBigInt left = GetInt(cls);
				UBigInt right = GetInt(cls2);
				BigInteger x = DoOperationActual(left.RawInt, right.RawInt, op);
				SetInt(cls, x);
			}
			else
			{
				UBigInt left = GetInt(cls);
				UBigInt bigInt = UBigInt.SvToBigInt(uSv);
				BigInteger x2 = DoOperationActual(left.RawInt, bigInt.RawInt, op);
				SetInt(cls, x2);
			}
			result = new UOv(cls);
		}
		else
		{
			USpkClassInstance uSpkClassInstance = NewCls(cls);
			if (cls2 != null)
			{
				UBigInt left = GetInt(cls);
				UBigInt right = GetInt(cls2);
				BigInteger x3 = DoOperationActual(left.RawInt, right.RawInt, op);
				SetInt(uSpkClassInstance, x3);
				result = new UOv(uSpkClassInstance);
			}
			else
			{
				UBigInt left = GetInt(cls);
				UBigInt right = UBigInt.SvToBigInt(uSv);
				BigInteger x4 = DoOperationActual(left.RawInt, right.RawInt, op);
				SetInt(uSpkClassInstance, x4);
				result = new UOv(uSpkClassInstance);
			}
		}
		return new USv(result);
	}

	/// <summary>
	/// Maps each operator to its BigInteger result. Any operator not listed, and OrEq or AndEq when
	/// their test fails, returns x unchanged.
	/// </summary>
	private static BigInteger DoOperationActual(BigInteger x, BigInteger y, UOperationType op)
	{
		switch (op)
		{
		// Plain assignment takes the right operand as the new value.
		case UOperationType.Eq:
			return y;
		case UOperationType.PlusEq:
			return x + y;
		case UOperationType.MinusEq:
			return x - y;
		// Appending is ordinary addition here. The back variant adds in the other order, which
		// gives the same sum.
		case UOperationType.AppendEq:
			return x + y;
		case UOperationType.AppendBackEq:
			return y + x;
		// BigInteger division truncates toward zero and remainder takes the dividend's sign: -7 /
		// 2 is -3 and -7 % 2 is -1. A zero right operand throws DivideByZeroException.
		case UOperationType.DivideEq:
			return x / y;
		case UOperationType.MultiplyEq:
			return x * y;
		case UOperationType.ModulusEq:
			return x % y;
		case UOperationType.BitwiseAndEq:
			return x & y;
		case UOperationType.BitwiseOrEq:
			return x | y;
		case UOperationType.BitwiseXorEq:
			return x ^ y;
		// The unsigned variants share the signed code. The shift count must fit in an int, or the
		// explicit cast throws OverflowException.
		case UOperationType.BitwiseShiftLeftEq:
		case UOperationType.BitwiseShiftLeftUnsignedEq:
		{
			int shiftLeft = (int)y;
			// A negative count shifts the other way: x = 8, y = -2 gives 8 >> 2 = 2.
			if (shiftLeft < 0)
			{
				return x >> Math.Abs(shiftLeft);
			}
			return x << shiftLeft;
		}
		// Right shift of a negative BigInteger is arithmetic: -7 >> 1 gives -4. A negative count
		// turns into a left shift.
		case UOperationType.BitwiseShiftRightEq:
		case UOperationType.BitwiseShiftRightUnsignedEq:
		{
			int shiftRight = (int)y;
			if (shiftRight < 0)
			{
				return x << Math.Abs(shiftRight);
			}
			return x >> shiftRight;
		}
		// The exponent is cast to int, and BigInteger.Pow rejects a negative exponent with
		// ArgumentOutOfRangeException.
		case UOperationType.ExponentsEq:
			return BigInteger.Pow(x, (int)y);
		// The receiver counts as true only when it is positive. Zero or a negative x gives y, so x
		// = 0, y = 5 gives 5, while x = 3 keeps 3.
		case UOperationType.OrEq:
			if (x <= 0)
			{
				return y;
			}
			break;
		// A positive receiver is replaced by y; zero or a negative value is kept as it is.
		case UOperationType.AndEq:
			if (x > 0)
			{
				return y;
			}
			break;
		}
		return x;
	}

	/// <summary>
	/// A right operand that GetCls rejects is converted as the arithmetic does, so a BigInt of 10
	/// equals the plain number 10.
	/// </summary>
	public void GetValues(USpkClassInstance cls, USv value, out UBigInt bigInt1, out UBigInt bigInt2)
	{
		// The left value always comes from the receiver. Only the right value may need conversion.
		bigInt1 = GetInt(cls);
		USpkClassInstance cls2 = GetCls(value);
		bigInt2 = ((cls2 != null) ? GetInt(cls2) : UBigInt.SvToBigInt(value));
	}

	/// <summary>
	/// True only for a "bigint" instance. Plain numbers and instances of other classes give false.
	/// </summary>
	public bool IsValid(USv value)
	{
		return GetCls(value) != null;
	}

	/// <summary>
	/// Matches the same lowercase name that GetCls tests for.
	/// </summary>
	public bool IsBaseClass(USpkClassInstance cls)
	{
		return cls.GetClassName() == "bigint";
	}

	public USv __Construct(USpkClassInstance cls, params USv[] args)
	{
		// With exactly one argument, the value is copied from a "bigint" instance or converted.
		// Any other count, zero or two and more, starts at zero.
		int num = args.Length;
		if (num == 1)
		{
			USv uSv = args.Index(0);
			USpkClassInstance cls2 = GetCls(uSv);
			if (cls2 != null)
			{
				SetInt(cls, GetInt(cls2));
			}
			else
			{
				UBigInt bigInt = UBigInt.SvToBigInt(uSv);
				SetInt(cls, bigInt);
			}
		}
		else
		{
			SetInt(cls, UBigInt.Zero);
		}
		return new USv();
	}

	public USv __Destruct(USpkClassInstance cls, params USv[] args)
	{
		return new USv();
	}

	/// <summary>
	/// Serializes the stored value's byte array into a byte-string USv.
	/// </summary>
	public USv ToBinary(USpkClassInstance cls, params USv[] args)
	{
		UBigInt bigInt = GetInt(cls);
		return new USv(new UByteString(bigInt.ToByteArray(), true));
	}

	/// <summary>
	/// Reads argument 0 as binary and has the stored UBigInt parse it. The method returns true once
	/// ParseBin returns.
	/// </summary>
	public USv FromBinary(USpkClassInstance cls, params USv[] args)
	{
		UByteString uByteString = args.Index(0).ToBinary();
		UBigInt bigInt = GetInt(cls);
		bigInt.ParseBin(uByteString.Data);
		return new USv(value: true);
	}

	/// <summary>
	/// These hash and predicate methods read the stored value and never change it.
	/// </summary>
	public USv Hash32(USpkClassInstance cls, params USv[] args)
	{
		UBigInt bigInt = GetInt(cls);
		return new USv(bigInt.GetHash32());
	}

	public USv Hash64(USpkClassInstance cls, params USv[] args)
	{
		UBigInt bigInt = GetInt(cls);
		return new USv(bigInt.GetHash64());
	}

	public USv IsOne(USpkClassInstance cls, params USv[] args)
	{
		UBigInt bigInt = GetInt(cls);
		return new USv(bigInt.IsOne);
	}

	public USv IsEven(USpkClassInstance cls, params USv[] args)
	{
		UBigInt bigInt = GetInt(cls);
		return new USv(bigInt.IsEven);
	}

	public USv IsOdd(USpkClassInstance cls, params USv[] args)
	{
		UBigInt bigInt = GetInt(cls);
		return new USv(bigInt.IsOdd);
	}

	public USv IsPowerOfTwo(USpkClassInstance cls, params USv[] args)
	{
		UBigInt bigInt = GetInt(cls);
		return new USv(bigInt.IsPowerOfTwo);
	}

	public USv IsZero(USpkClassInstance cls, params USv[] args)
	{
		UBigInt bigInt = GetInt(cls);
		return new USv(bigInt.IsZero);
	}

	public USv IsTrue(USpkClassInstance cls, params USv[] args)
	{
		UBigInt bigInt = GetInt(cls);
		return new USv(bigInt.IsTrue);
	}

	public USv GetSign(USpkClassInstance cls, params USv[] args)
	{
		UBigInt bigInt = GetInt(cls);
		return new USv(bigInt.Sign);
	}

	/// <summary>
	/// With no argument, the receiver is negated and returned. With one argument, a new instance
	/// gets the negated argument and the receiver is untouched. Any other count reports
	/// FunctionWrongParamCount and returns an empty USv.
	/// </summary>
	public USv Negate(USpkClassInstance cls, params USv[] args)
	{
		switch (args.Length)
		{
		case 0:
			SetInt(cls, BigInteger.Negate(GetInt(cls).RawInt));
			return new USv(new UOv(cls));
		case 1:
		{
			USpkClassInstance uSpkClassInstance = NewCls(cls);
			SetInt(uSpkClassInstance, BigInteger.Negate(SvToBigInt(args.Index(0)).RawInt));
			return new USv(new UOv(uSpkClassInstance));
		}
		default:
			cls.Stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s->Negate() requires 0 or 1 param", cls.Template.CName);
			return new USv();
		}
	}

	/// <summary>
	/// Same shape as Negate, with the root computed by the shared UBigIntegerUtils helper.
	/// </summary>
	public USv Sqrt(USpkClassInstance cls, params USv[] args)
	{
		switch (args.Length)
		{
		case 0:
			SetInt(cls, UBigIntegerUtils.Sqrt(GetInt(cls).RawInt));
			return new USv(new UOv(cls));
		case 1:
		{
			USpkClassInstance uSpkClassInstance = NewCls(cls);
			SetInt(uSpkClassInstance, UBigIntegerUtils.Sqrt(SvToBigInt(args.Index(0)).RawInt));
			return new USv(new UOv(uSpkClassInstance));
		}
		default:
			cls.Stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s->Sqrt() requires 0 or 1 param", cls.Template.CName);
			return new USv();
		}
	}

	/// <summary>
	/// Receiver -5 with no argument becomes 5 and is returned; Abs(-5) returns a new instance
	/// holding 5.
	/// </summary>
	public USv Abs(USpkClassInstance cls, params USv[] args)
	{
		switch (args.Length)
		{
		case 0:
			SetInt(cls, BigInteger.Abs(GetInt(cls).RawInt));
			return new USv(new UOv(cls));
		case 1:
		{
			USpkClassInstance uSpkClassInstance = NewCls(cls);
			SetInt(uSpkClassInstance, BigInteger.Abs(SvToBigInt(args.Index(0)).RawInt));
			return new USv(new UOv(uSpkClassInstance));
		}
		default:
			cls.Stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s->Abs() requires 0 or 1 param", cls.Template.CName);
			return new USv();
		}
	}

	/// <summary>
	/// Stores BigInteger.Compare's -1, 0 or 1 as a BigInt value. With one argument the receiver
	/// becomes that result: a receiver of 3 compared with 5 turns into -1. With two arguments, the
	/// new instance compares those two and the receiver's value is not used.
	/// </summary>
	public USv Compare(USpkClassInstance cls, params USv[] args)
	{
		int num = args.Length;
		if (num != 1)
		{
			if (num == 2)
			{
				BigInteger rawInt = SvToBigInt(args.Index(0)).RawInt;
				BigInteger rawInt2 = SvToBigInt(args.Index(1)).RawInt;
				USpkClassInstance uSpkClassInstance = NewCls(cls);
				SetInt(uSpkClassInstance, (BigInteger)BigInteger.Compare(rawInt, rawInt2));
				return new USv(new UOv(uSpkClassInstance));
			}
			cls.Stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s->Compare() requires 1 or 2 params", cls.Template.CName);
			return new USv();
		}
		BigInteger rawInt3 = GetInt(cls).RawInt;
		BigInteger rawInt4 = SvToBigInt(args.Index(0)).RawInt;
		SetInt(cls, (BigInteger)BigInteger.Compare(rawInt3, rawInt4));
		return new USv(new UOv(cls));
	}

	/// <summary>
	/// One argument adds to the receiver in place and returns it. Two arguments put their sum in a
	/// new instance and ignore the receiver's value.
	/// </summary>
	public USv Add(USpkClassInstance cls, params USv[] args)
	{
		int num = args.Length;
		if (num != 1)
		{
			if (num == 2)
			{
				BigInteger rawInt = SvToBigInt(args.Index(0)).RawInt;
				BigInteger rawInt2 = SvToBigInt(args.Index(1)).RawInt;
				USpkClassInstance uSpkClassInstance = NewCls(cls);
				SetInt(uSpkClassInstance, rawInt + rawInt2);
				return new USv(new UOv(uSpkClassInstance));
			}
			cls.Stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s->Add() requires 1 or 2 params", cls.Template.CName);
			return new USv();
		}
		BigInteger rawInt3 = GetInt(cls).RawInt;
		BigInteger rawInt4 = SvToBigInt(args.Index(0)).RawInt;
		SetInt(cls, rawInt3 + rawInt4);
		return new USv(new UOv(cls));
	}

	/// <summary>
	/// Same one-or-two argument shape as Add; the two-argument form subtracts the second argument
	/// from the first.
	/// </summary>
	public USv Subtract(USpkClassInstance cls, params USv[] args)
	{
		int num = args.Length;
		if (num != 1)
		{
			if (num == 2)
			{
				BigInteger rawInt = SvToBigInt(args.Index(0)).RawInt;
				BigInteger rawInt2 = SvToBigInt(args.Index(1)).RawInt;
				USpkClassInstance uSpkClassInstance = NewCls(cls);
				SetInt(uSpkClassInstance, rawInt - rawInt2);
				return new USv(new UOv(uSpkClassInstance));
			}
			cls.Stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s->Subtract() requires 1 or 2 params", cls.Template.CName);
			return new USv();
		}
		BigInteger rawInt3 = GetInt(cls).RawInt;
		BigInteger rawInt4 = SvToBigInt(args.Index(0)).RawInt;
		SetInt(cls, BigInteger.Subtract(rawInt3, rawInt4));
		return new USv(new UOv(cls));
	}

	/// <summary>
	/// Truncates toward zero as BigInteger.Divide does, and a zero divisor throws
	/// DivideByZeroException.
	/// </summary>
	public USv Divide(USpkClassInstance cls, params USv[] args)
	{
		int num = args.Length;
		if (num != 1)
		{
			if (num == 2)
			{
				BigInteger rawInt = SvToBigInt(args.Index(0)).RawInt;
				BigInteger rawInt2 = SvToBigInt(args.Index(1)).RawInt;
				USpkClassInstance uSpkClassInstance = NewCls(cls);
				SetInt(uSpkClassInstance, BigInteger.Divide(rawInt, rawInt2));
				return new USv(new UOv(uSpkClassInstance));
			}
			cls.Stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s->Divide() requires 1 or 2 params", cls.Template.CName);
			return new USv();
		}
		BigInteger rawInt3 = GetInt(cls).RawInt;
		BigInteger rawInt4 = SvToBigInt(args.Index(0)).RawInt;
		SetInt(cls, BigInteger.Divide(rawInt3, rawInt4));
		return new USv(new UOv(cls));
	}

	public USv Multiply(USpkClassInstance cls, params USv[] args)
	{
		int num = args.Length;
		if (num != 1)
		{
			if (num == 2)
			{
				BigInteger rawInt = SvToBigInt(args.Index(0)).RawInt;
				BigInteger rawInt2 = SvToBigInt(args.Index(1)).RawInt;
				USpkClassInstance uSpkClassInstance = NewCls(cls);
				SetInt(uSpkClassInstance, BigInteger.Multiply(rawInt, rawInt2));
				return new USv(new UOv(uSpkClassInstance));
			}
			cls.Stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s->Multiply() requires 1 or 2 params", cls.Template.CName);
			return new USv();
		}
		BigInteger rawInt3 = GetInt(cls).RawInt;
		BigInteger rawInt4 = SvToBigInt(args.Index(0)).RawInt;
		SetInt(cls, BigInteger.Multiply(rawInt3, rawInt4));
		return new USv(new UOv(cls));
	}

	/// <summary>
	/// BigInteger.GreatestCommonDivisor returns a non-negative result, so
	/// GreatestCommonDivisor(-12, 18) gives 6.
	/// </summary>
	public USv GreatestCommonDivisor(USpkClassInstance cls, params USv[] args)
	{
		int num = args.Length;
		if (num != 1)
		{
			if (num == 2)
			{
				BigInteger rawInt = SvToBigInt(args.Index(0)).RawInt;
				BigInteger rawInt2 = SvToBigInt(args.Index(1)).RawInt;
				USpkClassInstance uSpkClassInstance = NewCls(cls);
				SetInt(uSpkClassInstance, BigInteger.GreatestCommonDivisor(rawInt, rawInt2));
				return new USv(new UOv(uSpkClassInstance));
			}
			cls.Stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s->GreatestCommonDivisor() requires 1 or 2 params", cls.Template.CName);
			return new USv();
		}
		BigInteger rawInt3 = GetInt(cls).RawInt;
		BigInteger rawInt4 = SvToBigInt(args.Index(0)).RawInt;
		SetInt(cls, BigInteger.GreatestCommonDivisor(rawInt3, rawInt4));
		return new USv(new UOv(cls));
	}

	public USv Min(USpkClassInstance cls, params USv[] args)
	{
		int num = args.Length;
		if (num != 1)
		{
			if (num == 2)
			{
				BigInteger rawInt = SvToBigInt(args.Index(0)).RawInt;
				BigInteger rawInt2 = SvToBigInt(args.Index(1)).RawInt;
				USpkClassInstance uSpkClassInstance = NewCls(cls);
				SetInt(uSpkClassInstance, BigInteger.Min(rawInt, rawInt2));
				return new USv(new UOv(uSpkClassInstance));
			}
			cls.Stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s->Min() requires 1 or 2 params", cls.Template.CName);
			return new USv();
		}
		BigInteger rawInt3 = GetInt(cls).RawInt;
		BigInteger rawInt4 = SvToBigInt(args.Index(0)).RawInt;
		SetInt(cls, BigInteger.Min(rawInt3, rawInt4));
		return new USv(new UOv(cls));
	}

	public USv Max(USpkClassInstance cls, params USv[] args)
	{
		int num = args.Length;
		if (num != 1)
		{
			if (num == 2)
			{
				BigInteger rawInt = SvToBigInt(args.Index(0)).RawInt;
				BigInteger rawInt2 = SvToBigInt(args.Index(1)).RawInt;
				USpkClassInstance uSpkClassInstance = NewCls(cls);
				SetInt(uSpkClassInstance, BigInteger.Max(rawInt, rawInt2));
				return new USv(new UOv(uSpkClassInstance));
			}
			cls.Stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s->Max() requires 1 or 2 params", cls.Template.CName);
			return new USv();
		}
		BigInteger rawInt3 = GetInt(cls).RawInt;
		BigInteger rawInt4 = SvToBigInt(args.Index(0)).RawInt;
		SetInt(cls, BigInteger.Max(rawInt3, rawInt4));
		return new USv(new UOv(cls));
	}

	/// <summary>
	/// The exponent is read with ToInt32, not through the BigInt conversion, so it must fit in an
	/// int. A negative exponent makes BigInteger.Pow throw.
	/// </summary>
	public USv Pow(USpkClassInstance cls, params USv[] args)
	{
		int num = args.Length;
		if (num != 1)
		{
			if (num == 2)
			{
				BigInteger rawInt = SvToBigInt(args.Index(0)).RawInt;
				int exponent = args.Index(1).ToInt32();
				USpkClassInstance uSpkClassInstance = NewCls(cls);
				SetInt(uSpkClassInstance, BigInteger.Pow(rawInt, exponent));
				return new USv(new UOv(uSpkClassInstance));
			}
			cls.Stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s->Pow() requires 1 or 2 params", cls.Template.CName);
			return new USv();
		}
		BigInteger rawInt3 = GetInt(cls).RawInt;
		int exponent2 = args.Index(0).ToInt32();
		SetInt(cls, BigInteger.Pow(rawInt3, exponent2));
		return new USv(new UOv(cls));
	}

	/// <summary>
	/// The result takes the dividend's sign: Remainder(-7, 3) gives -1.
	/// </summary>
	public USv Remainder(USpkClassInstance cls, params USv[] args)
	{
		int num = args.Length;
		if (num != 1)
		{
			if (num == 2)
			{
				BigInteger rawInt = SvToBigInt(args.Index(0)).RawInt;
				BigInteger rawInt2 = SvToBigInt(args.Index(1)).RawInt;
				USpkClassInstance uSpkClassInstance = NewCls(cls);
				SetInt(uSpkClassInstance, BigInteger.Remainder(rawInt, rawInt2));
				return new USv(new UOv(uSpkClassInstance));
			}
			cls.Stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s->Remainder() requires 1 or 2 params", cls.Template.CName);
			return new USv();
		}
		BigInteger rawInt3 = GetInt(cls).RawInt;
		BigInteger rawInt4 = SvToBigInt(args.Index(0)).RawInt;
		SetInt(cls, BigInteger.Remainder(rawInt3, rawInt4));
		return new USv(new UOv(cls));
	}

	/// <summary>
	/// Takes one argument more than its siblings. Two arguments give receiver^a mod b in place, and
	/// three give a^b mod c in a new instance. Example: 4, 13 and 497 give 445.
	/// </summary>
	public USv ModPow(USpkClassInstance cls, params USv[] args)
	{
		int num = args.Length;
		if (num != 2)
		{
			if (num == 3)
			{
				BigInteger rawInt = SvToBigInt(args.Index(0)).RawInt;
				BigInteger rawInt2 = SvToBigInt(args.Index(1)).RawInt;
				BigInteger rawInt3 = SvToBigInt(args.Index(2)).RawInt;
				USpkClassInstance uSpkClassInstance = NewCls(cls);
				SetInt(uSpkClassInstance, BigInteger.ModPow(rawInt, rawInt2, rawInt3));
				return new USv(new UOv(uSpkClassInstance));
			}
			cls.Stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s->ModPow() requires 2 or 3 params", cls.Template.CName);
			return new USv();
		}
		BigInteger rawInt4 = GetInt(cls).RawInt;
		BigInteger rawInt5 = SvToBigInt(args.Index(0)).RawInt;
		BigInteger rawInt6 = SvToBigInt(args.Index(1)).RawInt;
		SetInt(cls, BigInteger.ModPow(rawInt4, rawInt5, rawInt6));
		return new USv(new UOv(cls));
	}

	/// <summary>
	/// Returns a double and never changes or creates an instance. BigInteger.Log10 gives negative
	/// infinity for 0 and NaN for a negative value.
	/// </summary>
	public USv Log10(USpkClassInstance cls, params USv[] args)
	{
		switch (args.Length)
		{
		case 0:
			return new USv(BigInteger.Log10(GetInt(cls).RawInt));
		case 1:
			return new USv(BigInteger.Log10(SvToBigInt(args.Index(0)).RawInt));
		default:
			cls.Stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s->Log10() requires 0 or 1 param", cls.Template.CName);
			return new USv();
		}
	}

	/// <summary>
	/// Natural logarithm with the same shape as Log10: no argument uses the receiver, one argument
	/// uses that value.
	/// </summary>
	public USv Log(USpkClassInstance cls, params USv[] args)
	{
		switch (args.Length)
		{
		case 0:
			return new USv(BigInteger.Log(GetInt(cls).RawInt));
		case 1:
			return new USv(BigInteger.Log(SvToBigInt(args.Index(0)).RawInt));
		default:
			cls.Stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s->Log() requires 0 or 1 param", cls.Template.CName);
			return new USv();
		}
	}

	/// <summary>
	/// With one argument, that argument is the base and the receiver is the value. With two, the
	/// first is the value and the second the base. A receiver of 64 with base 8 gives 2.
	/// </summary>
	public USv LogBase(USpkClassInstance cls, params USv[] args)
	{
		int num = args.Length;
		if (num != 1)
		{
			if (num == 2)
			{
				double num2 = args.Index(1).ToDouble();
				return new USv(BigInteger.Log(SvToBigInt(args.Index(0)).RawInt, num2));
			}
			cls.Stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s->LogBase() requires 1 or 2 params", cls.Template.CName);
			return new USv();
		}
		double num3 = args.Index(0).ToDouble();
		return new USv(BigInteger.Log(GetInt(cls).RawInt, num3));
	}

	/// <summary>
	/// Operand conversion for the named math methods: a "bigint" instance yields its stored value.
	/// Anything else goes through UBigInt.SvRawToBigInt, a different call from the SvToBigInt used
	/// by the operators and the constructor.
	/// </summary>
	private UBigInt SvToBigInt(USv sv)
	{
		USpkClassInstance cls = GetCls(sv);
		if (cls == null)
		{
			return UBigInt.SvRawToBigInt(sv);
		}
		return GetInt(cls);
	}

	/// <summary>
	/// Turns each byte of the value's byte array into a long from 0 to 255, keeping the array
	/// order.
	/// </summary>
	public USv __ToArray(USpkClassInstance cls, params USv[] args)
	{
		UBigInt bigInt = GetInt(cls);
		UAv uAv = new UAv();
		byte[] byteArray = bigInt.ToByteArray();
		foreach (byte value in byteArray)
		{
			uAv.Push(new USv((long)value));
		}
		return new USv(uAv);
	}

	/// <summary>
	/// The __To conversions below hand off to UBigInt, so range and rounding rules for each target
	/// type are decided there.
	/// </summary>
	public USv __ToBinary(USpkClassInstance cls, params USv[] args)
	{
		UBigInt bigInt = GetInt(cls);
		return new USv(bigInt.ToBinary());
	}

	public USv __ToBool(USpkClassInstance cls, params USv[] args)
	{
		UBigInt bigInt = GetInt(cls);
		return new USv(bigInt.ToBool());
	}

	public USv __ToChar(USpkClassInstance cls, params USv[] args)
	{
		UBigInt bigInt = GetInt(cls);
		return new USv(bigInt.ToChar());
	}

	public USv __ToSByte(USpkClassInstance cls, params USv[] args)
	{
		UBigInt bigInt = GetInt(cls);
		return new USv(bigInt.ToSByte());
	}

	public USv __ToByte(USpkClassInstance cls, params USv[] args)
	{
		UBigInt bigInt = GetInt(cls);
		return new USv(bigInt.ToByte());
	}

	public USv __ToInt16(USpkClassInstance cls, params USv[] args)
	{
		UBigInt bigInt = GetInt(cls);
		return new USv(bigInt.ToInt16());
	}

	public USv __ToInt32(USpkClassInstance cls, params USv[] args)
	{
		UBigInt bigInt = GetInt(cls);
		return new USv(bigInt.ToInt32());
	}

	public USv __ToInt64(USpkClassInstance cls, params USv[] args)
	{
		UBigInt bigInt = GetInt(cls);
		return new USv(bigInt.ToInt64());
	}

	public USv __ToUInt16(USpkClassInstance cls, params USv[] args)
	{
		UBigInt bigInt = GetInt(cls);
		return new USv(bigInt.ToUInt16());
	}

	public USv __ToUInt32(USpkClassInstance cls, params USv[] args)
	{
		UBigInt bigInt = GetInt(cls);
		return new USv(bigInt.ToUInt32());
	}

	public USv __ToUInt64(USpkClassInstance cls, params USv[] args)
	{
		UBigInt bigInt = GetInt(cls);
		return new USv(bigInt.ToUInt64());
	}

	public USv __ToIntPtr(USpkClassInstance cls, params USv[] args)
	{
		UBigInt bigInt = GetInt(cls);
		return new USv(bigInt.ToIntPtr());
	}

	public USv __ToUIntPtr(USpkClassInstance cls, params USv[] args)
	{
		UBigInt bigInt = GetInt(cls);
		return new USv(bigInt.ToUIntPtr());
	}

	public USv __ToFloat(USpkClassInstance cls, params USv[] args)
	{
		UBigInt bigInt = GetInt(cls);
		return new USv(bigInt.ToFloat());
	}

	public USv __ToDouble(USpkClassInstance cls, params USv[] args)
	{
		UBigInt bigInt = GetInt(cls);
		return new USv(bigInt.ToDouble());
	}

	public USv __ToString(USpkClassInstance cls, params USv[] args)
	{
		UBigInt bigInt = GetInt(cls);
		return new USv(bigInt.ToString());
	}

	/// <summary>
	/// Loose equality: a plain number is converted first, so a BigInt holding 10 equals 10.
	/// </summary>
	public USv __OpEquate(USpkClassInstance cls, params USv[] args)
	{
		USv uSv = args.Index(0);
		GetValues(cls, uSv, out var bigInt, out var bigInt2);
		return new USv(bigInt == bigInt2);
	}

	/// <summary>
	/// Strict equality returns false before any conversion unless the operand is a "bigint"
	/// instance. So BigInt 10 and the plain number 10 are loosely equal but not strictly equal.
	/// </summary>
	public USv __OpEquateStrict(USpkClassInstance cls, params USv[] args)
	{
		USv uSv = args.Index(0);
		if (!IsValid(uSv))
		{
			return new USv(value: false);
		}
		GetValues(cls, uSv, out var bigInt, out var bigInt2);
		return new USv(bigInt == bigInt2);
	}

	/// <summary>
	/// This is the negation of the loose equality, so a rejected operand is converted here too.
	/// </summary>
	public USv __OpEquateNot(USpkClassInstance cls, params USv[] args)
	{
		USv uSv = __OpEquate(cls, args);
		uSv.Negate();
		return uSv;
	}

	/// <summary>
	/// Negates the strict result, so any operand that is not a "bigint" instance makes this return
	/// true.
	/// </summary>
	public USv __OpEquateNotStrict(USpkClassInstance cls, params USv[] args)
	{
		USv uSv = __OpEquateStrict(cls, args);
		uSv.Negate();
		return uSv;
	}

	/// <summary>
	/// The ordering hooks convert non-BigInt operands the same way loose equality does.
	/// </summary>
	public USv __OpEquateLower(USpkClassInstance cls, params USv[] args)
	{
		USv uSv = args.Index(0);
		GetValues(cls, uSv, out var bigInt, out var bigInt2);
		return new USv(bigInt < bigInt2);
	}

	public USv __OpEquateHigher(USpkClassInstance cls, params USv[] args)
	{
		USv uSv = args.Index(0);
		GetValues(cls, uSv, out var bigInt, out var bigInt2);
		return new USv(bigInt > bigInt2);
	}

	public USv __OpEquateLowerOrEqual(USpkClassInstance cls, params USv[] args)
	{
		USv uSv = args.Index(0);
		GetValues(cls, uSv, out var bigInt, out var bigInt2);
		return new USv(bigInt <= bigInt2);
	}

	public USv __OpEquateHigherOrEqual(USpkClassInstance cls, params USv[] args)
	{
		USv uSv = args.Index(0);
		GetValues(cls, uSv, out var bigInt, out var bigInt2);
		return new USv(bigInt >= bigInt2);
	}

	/// <summary>
	/// Despite its name this is a plain not-equal test on the two converted values.
	/// </summary>
	public USv __OpEquateLowerOrHigher(USpkClassInstance cls, params USv[] args)
	{
		USv uSv = args.Index(0);
		GetValues(cls, uSv, out var bigInt, out var bigInt2);
		return new USv(bigInt != bigInt2);
	}

	/// <summary>
	/// Returns a long for three-way ordering: 1 when the receiver is greater, 0 when equal and -1
	/// when smaller.
	/// </summary>
	public USv __OpCmp(USpkClassInstance cls, params USv[] args)
	{
		USv uSv = args.Index(0);
		GetValues(cls, uSv, out var bigInt, out var bigInt2);
		if (bigInt > bigInt2)
		{
			return new USv(1L);
		}
		if (bigInt == bigInt2)
		{
			return new USv(0L);
		}
		if (bigInt < bigInt2)
		{
			return new USv(-1L);
		}
		USv result = new USv(-2L);
		return result;
	}

	/// <summary>
	/// Each operator hook passes args through unchanged, so the operand stays in args[0] and the
	/// in-place flag in args[1].
	/// </summary>
	public USv __OpPlusEq(USpkClassInstance cls, params USv[] args)
	{
		return DoOperation(cls, UOperationType.PlusEq, args);
	}

	public USv __OpMinusEq(USpkClassInstance cls, params USv[] args)
	{
		return DoOperation(cls, UOperationType.MinusEq, args);
	}

	public USv __OpDivideEq(USpkClassInstance cls, params USv[] args)
	{
		return DoOperation(cls, UOperationType.DivideEq, args);
	}

	public USv __OpMultiplyEq(USpkClassInstance cls, params USv[] args)
	{
		return DoOperation(cls, UOperationType.MultiplyEq, args);
	}

	public USv __OpModulusEq(USpkClassInstance cls, params USv[] args)
	{
		return DoOperation(cls, UOperationType.ModulusEq, args);
	}

	public USv __OpExponentsEq(USpkClassInstance cls, params USv[] args)
	{
		return DoOperation(cls, UOperationType.ExponentsEq, args);
	}

	public USv __OpBitwiseAndEq(USpkClassInstance cls, params USv[] args)
	{
		return DoOperation(cls, UOperationType.BitwiseAndEq, args);
	}

	public USv __OpBitwiseOrEq(USpkClassInstance cls, params USv[] args)
	{
		return DoOperation(cls, UOperationType.BitwiseOrEq, args);
	}

	public USv __OpBitwiseXorEq(USpkClassInstance cls, params USv[] args)
	{
		return DoOperation(cls, UOperationType.BitwiseXorEq, args);
	}

	public USv __OpBitwiseShiftLeftEq(USpkClassInstance cls, params USv[] args)
	{
		return DoOperation(cls, UOperationType.BitwiseShiftLeftEq, args);
	}

	public USv __OpBitwiseShiftRightEq(USpkClassInstance cls, params USv[] args)
	{
		return DoOperation(cls, UOperationType.BitwiseShiftRightEq, args);
	}

	public USv __OpBitwiseShiftLeftUnsignedEq(USpkClassInstance cls, params USv[] args)
	{
		return DoOperation(cls, UOperationType.BitwiseShiftLeftUnsignedEq, args);
	}

	public USv __OpBitwiseShiftRightUnsignedEq(USpkClassInstance cls, params USv[] args)
	{
		return DoOperation(cls, UOperationType.BitwiseShiftRightUnsignedEq, args);
	}

	/// <summary>
	/// Append and append-back both add numerically. See DoOperationActual.
	/// </summary>
	public USv __OpAppendEq(USpkClassInstance cls, params USv[] args)
	{
		return DoOperation(cls, UOperationType.AppendEq, args);
	}

	public USv __OpAppendBackEq(USpkClassInstance cls, params USv[] args)
	{
		return DoOperation(cls, UOperationType.AppendBackEq, args);
	}

	/// <summary>
	/// Logical assignment tests whether the receiver is positive rather than non-zero. See
	/// DoOperationActual.
	/// </summary>
	public USv __OpOrEq(USpkClassInstance cls, params USv[] args)
	{
		return DoOperation(cls, UOperationType.OrEq, args);
	}

	public USv __OpAndEq(USpkClassInstance cls, params USv[] args)
	{
		return DoOperation(cls, UOperationType.AndEq, args);
	}
}
