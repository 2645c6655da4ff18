namespace Sputnik.UParser.LSpk.LInternalCode.LClasses;

using System;
using System.Collections.Generic;
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LUtils;

/// <summary>
/// Script-side Point class: every method here receives the script instance and keeps x and y as
/// that instance's local variables, not as fields of this template.
/// </summary>
public class USpkClassPoint : USpkClass
{
	public USpkClassPoint() : base( new("Point") )
	{
		USpkClassUtils.AddFuncs(this);
	}

	/// <summary>
	/// Get the X variable from the class instance, be sure the X variable is type-safe to Int64 type.
	/// </summary>
	public USv GetXVar(USpkClassInstance cls)
	{
		var vv = cls.GetLocalVar("x");
		// Only a plain "point" has its stored value forced to Int64; a "pointf" keeps its own
		// type, so operators on it work on whatever type it holds.
		if(IsBaseClass(cls))
		{
			if(vv.RawType != USvType.Int64)
			{
				// The variable itself is returned and changed in place, so later operations write
				// straight back to the instance.
				vv.ChangeToInt64();
			}
		}

		return vv;
	}

	/// <summary>
	/// Get the Y variable from the class instance, be sure the Y variable is type-safe to Int64 type.
	/// </summary>
	public USv GetYVar(USpkClassInstance cls)
	{
		var vv = cls.GetLocalVar("y");
		if(IsBaseClass(cls))
		{
			if(vv.RawType != USvType.Int64)
			{
				vv.ChangeToInt64();
			}
		}

		return vv;
	}

	/// <summary>
	/// Get the X value from the class instance.
	/// </summary>
	public long GetX(USpkClassInstance cls)
	{
		var vv = cls.GetLocalVar("x");
		// Reads convert without storing, so a "pointf" value is truncated here while its stored
		// variable stays untouched.
		return vv.ToInt64();
	}

	/// <summary>
	/// Get the Y value from the class instance.
	/// </summary>
	public long GetY(USpkClassInstance cls)
	{
		var vv = cls.GetLocalVar("y");
		return vv.ToInt64();
	}

	/// <summary>
	/// Set the X value to the class instance.
	/// </summary>
	public void SetX(USpkClassInstance cls, long x)
	{
		cls.SetLocalVar("x", new USv(x));
	}

	/// <summary>
	/// Set the Y value to the class instance.
	/// </summary>
	public void SetY(USpkClassInstance cls, long y)
	{
		cls.SetLocalVar("y", new USv(y));
	}

	/// <summary>
	/// Gets the class instance from the engine value.
	/// </summary>
	public USpkClassInstance GetCls(USv sv)
	{
		var tcls = sv.GetObject<USpkClassInstance>();
		if(tcls == null || !tcls.IsClass())
		{
			return null;
		}
		
		string n = tcls.GetClassName();
		// Both "point" and "pointf" count as points, so either can be an operand or copy source;
		// any other class is treated as a scalar.
		switch(n)
		{
			case "point":
			case "pointf":
			{
				return tcls;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Create a new class instance.
	/// </summary>
	public USpkClassInstance NewCls(USpkClassInstance cls)
	{
		using(var stack = cls.Stack.Spk.NewStack())
		{
			// The copy is built from the same template, so a pointf operation yields a pointf;
			// callers assume a non-null result.
			var newCls = cls.Stack.Spk.NewClass(cls.Template, stack) as USpkClassInstance;
			if(newCls != null && newCls.IsClass())
			{
				return newCls;
			}

			return null;
		}
	}

	/// <summary>
	/// Do an operation on the class instance.
	/// This will be woken up when a operator is called on a class instance.
	/// </summary>
	public USv DoOperation(USpkClassInstance cls, UOperationType op, params USv[] args)
	{
		var value = args.Index(0);
		// The second argument picks in-place mode (mutate and return this instance) against value
		// mode (return a new instance).
		bool isEquate = args.Index(1).ToBool();
		var valueCls = GetCls(value);
		
		// = (Asssign)
		// += (Add assign (+))
		// -= (Minuss assign (-))
		// *= (Multiplication assign (*))
		// /= (Division assign (/))
		// |= (Bitwise OR assign (|))
		// &= (Bitwise AND assign (&))
		// ^= (Bitwise XOR assign (^))
		// << (Bitwise shift left assign (<<))
		// >> (Bitwise shift right assign (>>))
		// <<< (Bitwise shift left unsigned assign (<<<))
		// >>> (Bitwise shift right unsigned assign (>>>))
		// $= (String append assign ($))
		// $/= (String append back assign ($/))
		// $^^ (Power/exponent assign ($^^))
		// %= (Modulus assign (%))
		UOv newOv;

		if(isEquate)
		{
			if(valueCls != null)
			{
				long ox = GetX(valueCls);
				long oy = GetY(valueCls);

				var tx = GetXVar(cls);
				var ty = GetYVar(cls);
				// A point operand applies per axis: x op= other.x, y op= other.y.
				USv.DoOperation(tx, new(ox), op);
				USv.DoOperation(ty, new(oy), op);
			}
			else
			{
				var tx = GetXVar(cls);
				var ty = GetYVar(cls);
				// A scalar operand is applied to both axes, so (3,4) *= 2 gives (6,8).
				USv.DoOperation(tx, new(value.ToInt64()), op);
				USv.DoOperation(ty, new(value.ToInt64()), op);
			}

			newOv = new(cls);
		}
		else
		{
			var newCls = NewCls(cls);
			if(valueCls != null)
			{
				long ox = GetX(valueCls);
				long oy = GetY(valueCls);
				 
				var tx = GetXVar(newCls);
				var ty = GetYVar(newCls);
				// In value mode the new instance starts as a copy of this one and the operation
				// is applied to it, so (1,2) minus (3,4) gives (-2,-2) and this is left as it is.
				tx.SetValueInt64(GetX(cls));
				ty.SetValueInt64(GetY(cls));
				USv.DoOperation(tx, new(ox), op);
				USv.DoOperation(ty, new(oy), op);
		
				newOv = new(newCls);
			}
			else
			{
				var tx = GetXVar(newCls);
				var ty = GetYVar(newCls);
				tx.SetValueInt64(GetX(cls));
				ty.SetValueInt64(GetY(cls));
				USv.DoOperation(tx, new(value.ToInt64()), op);
				USv.DoOperation(ty, new(value.ToInt64()), op);
		
				newOv = new(newCls);
			}
		}

		return new(newOv);
	}
	
	/// <summary>
	/// Gets X and Y values from the class instance.
	/// </summary>
	public void GetValues(USpkClassInstance cls, USv value, out long x, out long y, out long x2, out long y2)
	{
		x = GetX(cls);
		y = GetY(cls);

		var valueCls = GetCls(value);
		x2 = 0;
		y2 = 0;
		if(valueCls != null)
		{
			x2 = GetX(valueCls);
			y2 = GetY(valueCls);
		}
		else
		{
			x2 = value.ToInt64();
			// A scalar compares against both axes, so comparing (5,5) with 5 counts as equal.
			y2 = x2;
		}
	}
	
	/// <summary>
	/// Check if the value is a valid class instance.
	/// </summary>
	public bool IsValid(USv value)
	{
		var valueCls = GetCls(value);
		if(valueCls == null)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Check if the class instance is a base class.
	/// </summary>
	public bool IsBaseClass(USpkClassInstance cls)
	{
		// Derived names such as "pointf" are not the base class, which decides whether values get
		// forced to Int64.
		return cls.GetClassName() == "point";
	}
	
	/// <summary>
	/// Construct the class instance.
	/// </summary>
	public USv __Construct(USpkClassInstance cls, params USv[] args)
	{
		switch(args.Length)
		{
			case 1:
			{
				var value = args.Index(0);
				var valueCls = GetCls(value);
				if(valueCls != null)
				{
					SetX(cls, GetX(valueCls));
					SetY(cls, GetY(valueCls));
				}
				else if(value.Type == USvType.Binary)
				{
					// Binary input is read as two packed 64-bit integers, the format ToBinary
					// writes.
					FromBinary(cls, [value]);
				}
				else if(value.Type == USvType.Array)
				{
					var esa = value.GetArray();
					// An array needs at least two elements castable to long.
					SetX(cls, (long)esa.Get(0));
					SetY(cls, (long)esa.Get(1));
				}
				else
				{
					long argValue = value.ToInt64();
					SetX(cls, argValue);
					// A single scalar sets only X; Y becomes 0, unlike arithmetic where a scalar
					// applies to both axes.
					SetY(cls, 0);
				}

			} break;

			case 2:
			{
				long argValue = args.Index(0).ToInt64();
				long argValue2 = args.Index(1).ToInt64();
				
				SetX(cls, argValue);
				SetY(cls, argValue2);

			} break;

			default:
			{
				// Zero or more than two arguments produce the origin.
				SetX(cls, 0);
				SetY(cls, 0);
				
			} break;
		}
		
		return new();
	}

	/// <summary>
	/// Destruct the class instance.
	/// </summary>
	public USv __Destruct(USpkClassInstance cls, params USv[] args)
	{
		return new();
	}

	/// <summary>
	/// Check if the class is empty.
	/// </summary>
	public USv IsEmpty(USpkClassInstance cls, params USv[] args)
	{
		long x = GetX(cls);
		long y = GetY(cls);
		
		return new(x == 0 && y == 0);
	}

	/// <summary>
	/// Offset the X and Y values.
	/// </summary>
	public USv Offset(USpkClassInstance cls, params USv[] args)
	{
		var xVarCls = GetXVar(cls);
		var yVarCls = GetYVar(cls);

		switch(args.Length)
		{
			case 1:
			{
				var xVar = args.Index(0);
				var xVarClass = GetCls(xVar);
				if(xVarClass != null)
				{
					// Adding to the fetched variables changes the instance's stored x and y
					// directly.
					xVarCls += (object)GetX(xVarClass);
					yVarCls += (object)GetY(xVarClass);

					// The result wraps the instance that was offset.
					return new(new UOv(cls));
				}
				
				var valueCls = xVar.ToInt64();
				// A single scalar moves only X, unlike Offset with a point, which moves both axes.
				xVarCls += (object)valueCls;
				
			} break;

			case 2:
			{
				var xVal = args.Index(0).ToInt64();
				var yVal = args.Index(1).ToInt64();

				xVarCls += (object)xVal;
				yVarCls += (object)yVal;

			} break;
		}

		return new(new UOv(cls));
	}

	public USv ToBinary(USpkClassInstance cls, params USv[] args)
	{
		long x = GetX(cls);
		long y = GetY(cls);

		// The layout is always 16 bytes, X then Y, which FromBinary and both hashes depend on.
		using(UByteBuffer buffer = new())
		{
			buffer.AppendLong(x);
			buffer.AppendLong(y);

			byte[] data = buffer.ReadAll();
			return new(new UByteString(data));
		}
	}
	
	public USv FromBinary(USpkClassInstance cls, params USv[] args)
	{
		var bs = args.Index(0).ToBinary();
		using(UByteBuffer buffer = new(bs.Data))
		{
			long x = 0;
			long y = 0;

			// Short input leaves missing coordinates at 0, so 8 bytes set only X and an empty
			// string gives (0,0).
			if(buffer.CanReadLong())
			{
				x = buffer.ReadLong();
			}	
			if(buffer.CanReadLong())
			{
				y = buffer.ReadLong();
			}	

			SetX(cls, x);
			SetY(cls, y);
			return new(true);
		}
	}
	
	public USv Hash32(USpkClassInstance cls, params USv[] args)
	{
		var outputBs = ToBinary(cls, args).ToBinary();

		// The CRC is widened through uint so it never comes out as a negative Int64.
		var outputValue = new USv((long)(uint)UBinaryUtils.Crc32(outputBs.Data));
		outputBs.Dispose();
		
		return outputValue;
	}

	public USv Hash64(USpkClassInstance cls, params USv[] args)
	{
		var outputBs = ToBinary(cls, args).ToBinary();

		var outputValue = new USv((ulong)UBinaryUtils.Crc64(outputBs.Data));
		outputBs.Dispose();
		
		return outputValue;
	}

	public USv __ToString(USpkClassInstance cls, params USv[] args)
	{
		long x = GetX(cls);
		long y = GetY(cls);

		return new("{X=%lld, Y=%lld}", x, y);
	}

	/// <summary>
	/// Loose equality also accepts scalars, so (2,2) == 2 is true.
	/// </summary>
	public USv __OpEquate(USpkClassInstance cls, params USv[] args)
	{
		var value = args.Index(0);
		GetValues(cls, value, out var tx, out var ty, out var ox, out var oy);

		return new(tx == ox && ty == oy);
	}

	public USv __OpEquateStrict(USpkClassInstance cls, params USv[] args)
	{
		var value = args.Index(0);
		// Strict equality rejects non-point values before any scalar conversion.
		if(!IsValid(value))
		{
			return new(false);
		}

		GetValues(cls, value, out var tx, out var ty, out var ox, out var oy);

		return new(tx == ox && ty == oy);
	}

	public USv __OpEquateNot(USpkClassInstance cls, params USv[] args)
	{
		var value = __OpEquate(cls, args);
		value.Negate();

		return value;
	}

	public USv __OpEquateNotStrict(USpkClassInstance cls, params USv[] args)
	{
		var value = __OpEquateStrict(cls, args);
		value.Negate();

		return value;
	}

	public USv __OpEquateLower(USpkClassInstance cls, params USv[] args)
	{
		var value = args.Index(0);
		GetValues(cls, value, out var tx, out var ty, out var ox, out var oy);

		// Lower is true if either axis is lower, so (1,9) < (2,0) and (1,9) > (2,0) both hold.
		return new(tx < ox || ty < oy);
	}

	public USv __OpEquateHigher(USpkClassInstance cls, params USv[] args)
	{
		var value = args.Index(0);
		GetValues(cls, value, out var tx, out var ty, out var ox, out var oy);

		return new(tx > ox || ty > oy);
	}

	public USv __OpEquateLowerOrEqual(USpkClassInstance cls, params USv[] args)
	{
		var value = args.Index(0);
		GetValues(cls, value, out var tx, out var ty, out var ox, out var oy);

		// This is false only when both axes are higher, so it is not the negation of "higher".
		if(tx > ox && ty > oy)
		{
			return new(false);
		}

		return new(true);
	}
	
	public USv __OpEquateHigherOrEqual(USpkClassInstance cls, params USv[] args)
	{
		var value = args.Index(0);
		GetValues(cls, value, out var tx, out var ty, out var ox, out var oy);

		if(tx < ox && ty < oy)
		{
			return new(false);
		}

		return new(true);
	}

	public USv __OpEquateLowerOrHigher(USpkClassInstance cls, params USv[] args)
	{
		var value = args.Index(0);
		GetValues(cls, value, out var tx, out var ty, out var ox, out var oy);

		return new(tx < ox || ty < oy || tx > ox || ty > oy);
	}
	
	public USv __OpCmp(USpkClassInstance cls, params USv[] args)
	{
		var value = args.Index(0);
		GetValues(cls, value, out var tx, out var ty, out var ox, out var oy);

		// The order of checks matters: any higher axis gives 1 before a lower axis is looked at,
		// so (1,9) against (2,0) gives 1.
		if(tx > ox || ty > oy)
		{
			return new(1L);
		}
		
		if(tx == ox && ty == oy)
		{
			return new(0L);
		}

		if(tx < ox || ty < oy)
		{
			return new(-1L);
		}

		// Reached only if none of the earlier checks match.
		return new(-2L);
	}
	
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
	
	public USv __OpAppendEq(USpkClassInstance cls, params USv[] args)
	{
		return DoOperation(cls, UOperationType.AppendEq, args);
	}
	
	public USv __OpAppendBackEq(USpkClassInstance cls, params USv[] args)
	{
		return DoOperation(cls, UOperationType.AppendBackEq, args);
	}
	
	public USv __OpOrEq(USpkClassInstance cls, params USv[] args)
	{
		return DoOperation(cls, UOperationType.OrEq, args);
	}
	
	public USv __OpAndEq(USpkClassInstance cls, params USv[] args)
	{
		return DoOperation(cls, UOperationType.AndEq, args);
	}
}
