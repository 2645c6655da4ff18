/*
 * Implements a script point class with floating-point X and Y coordinates kept in the local
 * variables x and y. An operand counts as a point when it is an instance named point or pointf. In
 * comparisons and compound assignments, any other operand is treated as a scalar applied to both
 * coordinates. Comparisons and equality read their inputs through GetValues, and compound
 * assignments go through DoOperation. The X-then-Y binary form written by ToBinary is what
 * FromBinary, the binary constructor path and both hashes rely on.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using LumenWorks.Framework.IO.Csv;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LUtils;
using System.Management;
using Sputnik.LNetwork;
using System.Xml.Linq;
using Sputnik.LBinary;
using Sputnik.LExtensions;
using static Sputnik.LEngine.USpkClassUtils;
using static Sputnik.UParser.LSpk.LInternalCode.LClasses.USpkClassInstanceUtils;

namespace Sputnik.UParser.LSpk.LInternalCode.LClasses
{
	public class USpkClassPointf : USpkClass
	{
		public USpkClassPointf() : base(new USpkIdentifier("Pointf"))
		{
			USpkClassUtils.AddFuncs(this);
		}

		/// <summary>
		/// Returns the stored x value for arithmetic. For an instance whose class name is exactly
		/// pointf it is changed to a double first; other names, such as point, keep their raw type.
		/// </summary>
		public USv GetXVar(USpkClassInstance cls)
		{
			var vs = cls.GetLocalVar("x");

			if (IsBaseClass(cls))
				if (vs.RawType != USvType.Double)
					vs.ChangeToDouble();

			return vs;
		}

		public USv GetYVar(USpkClassInstance cls)
		{
			var vs = cls.GetLocalVar("y");

			if (IsBaseClass(cls))
				if (vs.RawType != USvType.Double)
					vs.ChangeToDouble();

			return vs;
		}

		public double GetX(USpkClassInstance cls)
		{
			return cls.GetLocalVar("x").ToDouble();
		}

		public double GetY(USpkClassInstance cls)
		{
			return cls.GetLocalVar("y").ToDouble();
		}

		public void SetX(USpkClassInstance cls, double x)
		{
			cls.SetLocalVar("x", new USv(x));
		}

		public void SetY(USpkClassInstance cls, double y)
		{
			cls.SetLocalVar("y", new USv(y));
		}

		/// <summary>
		/// Returns the held instance only when it is a class named point or pointf, else null; this
		/// is the test that tells a point operand from a scalar.
		/// </summary>
		public USpkClassInstance GetCls(USv sv)
		{
			var cls = sv.GetObject<USpkClassInstance>();

			if (cls == null || !cls.IsClass())
				return null;

			switch (cls.GetClassName())
			{
				case "point":
				case "pointf":
					return cls;
				default:
					return null;
			}
		}

		/// <summary>
		/// Builds a fresh instance from the same template as this one on a new stack, returning
		/// null when the result is not a class instance.
		/// </summary>
		public USpkClassInstance NewCls(USpkClassInstance cls)
		{
			using( var newStack = cls.Stack.Spk.NewStack() )
			{
				var obj = cls.Stack.Spk.NewClass(cls.Template, newStack) as USpkClassInstance;

				if (obj != null && obj.IsClass())
					return obj;

				return null;
			}
		}

		/// <summary>
		/// The first argument is the operand and the second a reverse flag. With the flag set, the
		/// arithmetic is applied to this instance's own coordinate values and the instance itself
		/// is returned. Without it, a new instance is created, seeded with this point's coordinates
		/// and changed instead. A point operand contributes its own X and Y, so (4,6) minus (1,2)
		/// gives (3,4). A scalar is applied to both, so (4,6) times 2 gives (8,12).
		/// </summary>
		public USv DoOperation(USpkClassInstance cls, UOperationType op, params USv[] args)
		{
			var vs = args.Index(0);
			var reverse = args.Index(1).ToBool();

			var v = GetCls(vs);
			UOv oresult = null;

			if (reverse)
			{
				if (v != null)
				{
					var x = GetX(v);
					var y = GetY(v);

					var argvs1 = GetXVar(cls);
					var argvs2 = GetYVar(cls);

					USv.DoOperation(argvs1, new USv(x), op);
					USv.DoOperation(argvs2, new USv(y), op);
				}
				else
				{
					var argvs1 = GetXVar(cls);
					var argvs2 = GetYVar(cls);

					USv.DoOperation(argvs1, new USv(vs.ToDouble()), op);
					USv.DoOperation(argvs2, new USv(vs.ToDouble()), op);
				}

				oresult = new UOv(cls);
			}
			else
			{
				var objclass = NewCls(cls);

				if( v != null )
				{
					var x = GetX(v);
					var y = GetY(v);

					var argvs1 = GetXVar(objclass);
					var argvs2 = GetYVar(objclass);

					// The new instance starts as a copy of this point and the operation is applied
					// to it with the operand's coordinate.
					argvs1.SetValueDouble(GetX(cls));
					argvs2.SetValueDouble(GetY(cls));
					USv.DoOperation(argvs1, new USv(x), op);
					USv.DoOperation(argvs2, new USv(y), op);

					oresult = new UOv(objclass);
				}
				else
				{
					var argvs1 = GetXVar(objclass);
					var argvs2 = GetYVar(objclass);

					argvs1.SetValueDouble(GetX(cls));
					argvs2.SetValueDouble(GetY(cls));
					USv.DoOperation(argvs1, new USv(vs.ToDouble()), op);
					USv.DoOperation(argvs2, new USv(vs.ToDouble()), op);

					oresult = new UOv(objclass);
				}
			}

			return new USv(oresult);
		}

		/// <summary>
		/// Fills x and y from this point and x2 and y2 from the operand. A scalar operand fills
		/// both, so comparing with 3 compares against (3,3). Callers pass outputs as ax, ay, bx, by
		/// to match this order.
		/// </summary>
		public void GetValues(USpkClassInstance cls, USv value, out double x, out double y, out double x2, out double y2)
		{
			x = GetX(cls);
			y = GetY(cls);

			var target = GetCls(value);
			x2 = 0;
			y2 = 0;

			if( target != null )
			{
				x2 = GetX(target);
				y2 = GetY(target);
			}
			else
			{
				x2 = value.ToDouble();
				y2 = x2;
			}
		}

		public bool IsValid(USv value)
		{
			return GetCls(value) != null;
		}

		/// <summary>
		/// Only the exact name pointf counts here; point instances pass GetCls but skip the double
		/// conversion in GetXVar and GetYVar.
		/// </summary>
		public bool IsBaseClass(USpkClassInstance cls)
		{
			return cls.GetClassName() == "pointf";
		}

		/// <summary>
		/// With one argument, a point copies its coordinates, a binary value is decoded by
		/// FromBinary, and an array gives X and Y from its first two elements. Any other single
		/// value becomes X with Y zero, so Pointf(5) is (5,0). Two arguments give X and Y, and any
		/// other count gives the origin.
		/// </summary>
		public USv __Construct(USpkClassInstance cls, params USv[] args)
		{
			switch (args.Length)
			{
				case 1:
					var item = args.Index(0);
					var objclass = GetCls(item);

					if (objclass != null)
					{
						SetX(cls, GetX(objclass));
						SetY(cls, GetY(objclass));
					}
					else
					{
						if (item.Type == USvType.Binary)
							FromBinary(cls, item);
						else
						if (item.Type == USvType.Array)
						{
							var arr = item.GetArray();
							SetX(cls, (double)arr.Get(0));
							SetY(cls, (double)arr.Get(1));
						}
						else
						{
							var d = item.ToDouble();
							SetX(cls, d);
							SetY(cls, 0);
						}
					}
					break;
				case 2:
					var x = args.Index(0).ToDouble();
					var y = args.Index(1).ToDouble();
					SetX(cls, x);
					SetY(cls, y);
					break;
				default:
					SetX(cls, 0);
					SetY(cls, 0);
					break;
			}

			return new USv();
		}

		public USv __Destruct(USpkClassInstance cls, params USv[] args)
		{
			return new USv();
		}

		/// <summary>
		/// Because double.Epsilon is the smallest positive double, this holds only when both
		/// coordinates are zero of either sign. The equality operators use the same exact test.
		/// </summary>
		public USv IsEmpty(USpkClassInstance cls, params USv[] args)
		{
			var x = GetX(cls);
			var y = GetY(cls);

			return new USv((Math.Abs(x) < double.Epsilon) && (Math.Abs(y) < double.Epsilon));
		}

		/// <summary>
		/// One point argument adds both of its coordinates, while one scalar adds to X only, so
		/// offsetting (1,1) by 2 targets (3,1). Two numbers add to X and Y. Every path returns this
		/// instance rather than a new one.
		/// </summary>
		public USv Offset(USpkClassInstance cls, params USv[] args)
		{
			var x = GetXVar(cls);
			var y = GetYVar(cls);

			switch (args.Length)
			{
				case 1:
					{
						var vs = args.Index(0);

						var objclass = GetCls(vs);
						if (objclass != null)
						{
							x += GetX(objclass);
							y += GetY(objclass);
							return new USv(new UOv(cls));
						}
						else
						{
							var value = vs.ToDouble();
							x += value;
						}
					}
					break;
				case 2:
					{
						var valuex = args.Index(0).ToDouble();
						var valuey = args.Index(1).ToDouble();

						x += valuex;
						y += valuey;
					}
					break;
			}

			return new USv(new UOv(cls));
		}

		/// <summary>
		/// Writes X then Y as doubles, in that order.
		/// </summary>
		public USv ToBinary(USpkClassInstance cls, params USv[] args)
		{
			var x = GetX(cls);
			var y = GetY(cls);

			using (var bb = new UByteBuffer())
			{
				bb.AppendDouble(x);
				bb.AppendDouble(y);

				var data = bb.ReadAll();

				return new USv(new UByteString(data, true));
			}
		}

		/// <summary>
		/// Each coordinate is read only if a full double remains, so short input leaves the missing
		/// ones at zero; one double of data yields (that value, 0). It reports true whatever the
		/// input length.
		/// </summary>
		public USv FromBinary(USpkClassInstance cls, params USv[] args)
		{
			var binstr = args.Index(0).ToBinary();

			using (var bb = new UByteBuffer(binstr.Data))
			{
				double x = 0;
				double y = 0;

				if (bb.CanReadDouble())
					x = bb.ReadDouble();

				if (bb.CanReadDouble())
					y = bb.ReadDouble();

				SetX(cls, x);
				SetY(cls, y);
			}

			return new USv(true);
		}

		/// <summary>
		/// Hashes the binary form with CRC-32, so points with the same coordinates hash alike;
		/// Hash64 does the same with CRC-64.
		/// </summary>
		public USv Hash32(USpkClassInstance cls, params USv[] args)
		{
			var bs = ToBinary(cls, args).ToBinary();
			var sv = new USv((uint)UBinaryUtils.Crc32(bs.Data));
			bs.Dispose();
			return sv;
		}

		public USv Hash64(USpkClassInstance cls, params USv[] args)
		{
			var bs = ToBinary(cls, args).ToBinary();
			var sv = new USv((ulong)UBinaryUtils.Crc64(bs.Data));
			bs.Dispose();
			return sv;
		}

		public USv __ToString(USpkClassInstance cls, params USv[] args)
		{
			var x = GetX(cls);
			var y = GetY(cls);

			return new USv("{X=%G, Y=%G}", x, y);
		}

		public USv __OpEquate(USpkClassInstance cls, params USv[] args)
		{
			var value = args.Index(0);

			double ax, bx, ay, by;
			GetValues(cls, value, out ax, out ay, out bx, out by);

			return new USv((Math.Abs(ax - bx) < double.Epsilon) && (Math.Abs(ay - by) < double.Epsilon));
		}

		/// <summary>
		/// Unlike __OpEquate, a non-point operand is never equal here. So (3,3) strictly equals 3
		/// is false, while the loose form gives true.
		/// </summary>
		public USv __OpEquateStrict(USpkClassInstance cls, params USv[] args)
		{
			var value = args.Index(0);

			if (!IsValid(value))
				return new USv(false);

			double ax, bx, ay, by;
			GetValues(cls, value, out ax, out ay, out bx, out by);

			return new USv((Math.Abs(ax - bx) < double.Epsilon) && (Math.Abs(ay - by) < double.Epsilon));
		}

		public USv __OpEquateNot(USpkClassInstance cls, params USv[] args)
		{
			var r = __OpEquate(cls, args);
			r.Negate();
			return r;
		}

		public USv __OpEquateNotStrict(USpkClassInstance cls, params USv[] args)
		{
			var r = __OpEquateStrict(cls, args);
			r.Negate();
			return r;
		}

		/// <summary>
		/// The ordering operators join the axes with or, so one axis is enough: (1,5) against (2,3)
		/// is both lower and higher. __OpEquateLowerOrHigher is true whenever either axis differs.
		/// </summary>
		public USv __OpEquateLower(USpkClassInstance cls, params USv[] args)
		{
			var value = args.Index(0);

			double ax, bx, ay, by;
			GetValues(cls, value, out ax, out ay, out bx, out by);

			return new USv(ax < bx || ay < by);
		}

		public USv __OpEquateHigher(USpkClassInstance cls, params USv[] args)
		{
			var value = args.Index(0);

			double ax, bx, ay, by;
			GetValues(cls, value, out ax, out ay, out bx, out by);

			return new USv(ax > bx || ay > by);
		}

		public USv __OpEquateLowerOrEqual(USpkClassInstance cls, params USv[] args)
		{
			var value = args.Index(0);

			double ax, bx, ay, by;
			GetValues(cls, value, out ax, out ay, out bx, out by);

			return new USv(ax <= bx || ay <= by);
		}

		public USv __OpEquateHigherOrEqual(USpkClassInstance cls, params USv[] args)
		{
			var value = args.Index(0);

			double ax, bx, ay, by;
			GetValues(cls, value, out ax, out ay, out bx, out by);

			return new USv(ax >= bx || ay >= by);
		}

		public USv __OpEquateLowerOrHigher(USpkClassInstance cls, params USv[] args)
		{
			var value = args.Index(0);

			double ax, bx, ay, by;
			GetValues(cls, value, out ax, out ay, out bx, out by);

			return new USv(ax < bx || ay < by || ax > bx || ay > by);
		}

		/// <summary>
		/// Greater is tested first, so (1,5) against (2,3) gives 1 even though X is smaller. -2 is
		/// reached only when no comparison holds and the values are not equal, as when a coordinate
		/// is NaN.
		/// </summary>
		public USv __OpCmp(USpkClassInstance cls, params USv[] args)
		{
			var value = args.Index(0);

			double ax, bx, ay, by;
			GetValues(cls, value, out ax, out ay, out bx, out by);

			if (ax > bx || ay > by)
				return new USv(1l);

			if (Math.Abs(ax - bx) < double.Epsilon && Math.Abs(ay - by) < double.Epsilon)
				return new USv(0l);

			if (ax < bx || ay < by)
				return new USv(-1l);

			var r = new USv(-2l);
			return r;
		}

		/// <summary>
		/// Each compound assignment operator passes its operation kind and its arguments unchanged
		/// to DoOperation.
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
}
