/*
 * Represents an integer 3D grid offset or coordinate (X, Y, Z) with an optional UDirection tag. It
 * provides unit-direction constructors, in-place and copying steps, squared distances, ordering,
 * equality and component-wise arithmetic. Y is the vertical axis (Up is +1), Z runs north to south
 * (North is -1) and X runs west to east (East is +1). Direction is set only by the direction-based
 * constructors, the copy constructor and Set, while Step methods reset it to Unknown and every
 * arithmetic result is built untagged. Opposite relies on that tag, whereas equality, hashing and
 * ordering look only at X, Y and Z.
 */
using System;
using System.Runtime.CompilerServices;
using Sputnik.LMath;
using Sputnik.LUtils;
using SputnikGame.LEnums;
using SputnikGame.LMath;
using SputnikGame.LUtils;

namespace SputnikGame.LWorld;

/// <summary>
/// A reference type with public mutable fields, so two distinct instances with the same X, Y and Z
/// compare equal through == and Equals.
/// </summary>
public class UOffset : IComparable<UOffset>
{
	/// <summary>
	/// Tag for offsets built from a single direction. It is Unknown for any computed or stepped
	/// value, and Opposite reads it before the coordinates.
	/// </summary>
	public UDirection Direction;

	public int X;

	public int Y;

	public int Z;

	/// <summary>
	/// Each of these properties builds a new instance per call, so mutating a returned offset does
	/// not change what later calls return.
	/// </summary>
	public static UOffset Down
	{
		get
		{
			return new UOffset(UDirection.Down);
		}
	}

	public static UOffset Up
	{
		get
		{
			return new UOffset(UDirection.Up);
		}
	}

	public static UOffset North
	{
		get
		{
			return new UOffset(UDirection.North);
		}
	}

	public static UOffset South
	{
		get
		{
			return new UOffset(UDirection.South);
		}
	}

	public static UOffset West
	{
		get
		{
			return new UOffset(UDirection.West);
		}
	}

	public static UOffset East
	{
		get
		{
			return new UOffset(UDirection.East);
		}
	}

	/// <summary>
	/// Diagonals are sums of two unit offsets, so NorthEast is (1, 0, -1). Because operator +
	/// builds untagged results, their Direction is Unknown.
	/// </summary>
	public static UOffset NorthEast
	{
		get
		{
			return UOffset.North + UOffset.East;
		}
	}

	public static UOffset NorthWest
	{
		get
		{
			return UOffset.North + UOffset.West;
		}
	}

	public static UOffset SouthEast
	{
		get
		{
			return UOffset.South + UOffset.East;
		}
	}

	public static UOffset SouthWest
	{
		get
		{
			return UOffset.South + UOffset.West;
		}
	}

	public static UOffset Unknown
	{
		get
		{
			return new UOffset(UDirection.Unknown);
		}
	}

	public UOffset Clone
	{
		get
		{
			return new UOffset(this);
		}
	}

	public UOffset()
	{
		this.X = 0;
		this.Y = 0;
		this.Z = 0;
		this.Direction = UDirection.Unknown;
	}

	public UOffset(int x, int y, int z)
	{
		this.X = x;
		this.Y = y;
		this.Z = z;
		this.Direction = UDirection.Unknown;
	}

	public UOffset(int x, int y)
	{
		this.X = x;
		this.Y = y;
		this.Z = 0;
		this.Direction = UDirection.Unknown;
	}

	public UOffset(UVec2i pos)
	{
		this.X = pos.X;
		this.Y = pos.Y;
		this.Z = 0;
		this.Direction = UDirection.Unknown;
	}

	/// <summary>
	/// For fractional components the int cast truncates toward zero, so 1.7 becomes 1 and -1.7
	/// becomes -1.
	/// </summary>
	public UOffset(UVec3 pos)
	{
		this.X = (int)pos.X;
		this.Y = (int)pos.Y;
		this.Z = (int)pos.Z;
		this.Direction = UDirection.Unknown;
	}

	public UOffset(UOffset offset)
	{
		this.X = offset.X;
		this.Y = offset.Y;
		this.Z = offset.Z;
		this.Direction = offset.Direction;
	}

	/// <summary>
	/// The compass offset goes into X and Y while Z keeps its default of 0, unlike the UDirection
	/// constructor, which places north and south on Z. Only the four cardinal points get a
	/// Direction tag, and every other compass value is tagged Unknown.
	/// </summary>
	public UOffset(UCompassDirection dir)
	{
		UVec2i offset = dir.Offset;
		this.X = offset.X;
		this.Y = offset.Y;
		if (dir == UCompassDirection.N)
		{
			this.Direction = UDirection.North;
			return;
		}
		if (dir == UCompassDirection.S)
		{
			this.Direction = UDirection.South;
			return;
		}
		if (dir == UCompassDirection.E)
		{
			this.Direction = UDirection.East;
			return;
		}
		if (dir == UCompassDirection.W)
		{
			this.Direction = UDirection.West;
			return;
		}
		this.Direction = UDirection.Unknown;
	}

	/// <summary>
	/// Builds the unit offset for dir and keeps dir as the tag. A value outside the six named
	/// directions gives (0, 0, 0).
	/// </summary>
	public UOffset(UDirection dir)
	{
		this.Direction = dir;
		switch (dir)
		{
		case UDirection.Down:
			this.X = 0;
			this.Y = -1;
			this.Z = 0;
			return;
		case UDirection.Up:
			this.X = 0;
			this.Y = 1;
			this.Z = 0;
			return;
		case UDirection.North:
			this.X = 0;
			this.Y = 0;
			this.Z = -1;
			return;
		case UDirection.South:
			this.X = 0;
			this.Y = 0;
			this.Z = 1;
			return;
		case UDirection.West:
			this.X = -1;
			this.Y = 0;
			this.Z = 0;
			return;
		case UDirection.East:
			this.X = 1;
			this.Y = 0;
			this.Z = 0;
			return;
		default:
			this.X = 0;
			this.Y = 0;
			this.Z = 0;
			return;
		}
	}

	/// <summary>
	/// Copies all four fields, including Direction, into this instance in place, so every holder of
	/// this reference sees the new value.
	/// </summary>
	public void Set(UOffset offset)
	{
		this.X = offset.X;
		this.Y = offset.Y;
		this.Z = offset.Z;
		this.Direction = offset.Direction;
	}

	/// <summary>
	/// Moves one unit along dir in place and clears the tag, since the result is generally no
	/// longer a unit offset. A value outside the six directions adds 1 to every axis.
	/// </summary>
	public void Step(UDirection dir)
	{
		this.Direction = UDirection.Unknown;
		switch (dir)
		{
		case UDirection.Down:
			this.Y--;
			return;
		case UDirection.Up:
			this.Y++;
			return;
		case UDirection.North:
			this.Z--;
			return;
		case UDirection.South:
			this.Z++;
			return;
		case UDirection.West:
			this.X--;
			return;
		case UDirection.East:
			this.X++;
			return;
		default:
			this.X++;
			this.Y++;
			this.Z++;
			return;
		}
	}

	/// <summary>
	/// Uses the same axis mapping as Step, scaled by value, so a negative value moves the other
	/// way. A value outside the six directions subtracts value from every axis.
	/// </summary>
	public void Step(UDirection dir, int value)
	{
		this.Direction = UDirection.Unknown;
		switch (dir)
		{
		case UDirection.Down:
			this.Y -= value;
			return;
		case UDirection.Up:
			this.Y += value;
			return;
		case UDirection.North:
			this.Z -= value;
			return;
		case UDirection.South:
			this.Z += value;
			return;
		case UDirection.West:
			this.X -= value;
			return;
		case UDirection.East:
			this.X += value;
			return;
		default:
			this.X -= value;
			this.Y -= value;
			this.Z -= value;
			return;
		}
	}

	/// <summary>
	/// Looks up the reverse of dir in UDirectionUtils.Opposites, indexed by the enum's integer
	/// value.
	/// </summary>
	public void StepOpposite(UDirection dir)
	{
		this.Step(UDirectionUtils.Opposites[(int)dir]);
	}

	public void StepOpposite(UDirection dir, int value)
	{
		this.Step(UDirectionUtils.Opposites[(int)dir], value);
	}

	/// <summary>
	/// Returns a new untagged offset one unit along dir and leaves this instance unchanged; Step is
	/// the in-place counterpart.
	/// </summary>
	public UOffset CoordStep(UDirection dir)
	{
		switch (dir)
		{
		case UDirection.Down:
			return new UOffset(this.X, this.Y - 1, this.Z);
		case UDirection.Up:
			return new UOffset(this.X, this.Y + 1, this.Z);
		case UDirection.North:
			return new UOffset(this.X, this.Y, this.Z - 1);
		case UDirection.South:
			return new UOffset(this.X, this.Y, this.Z + 1);
		case UDirection.West:
			return new UOffset(this.X - 1, this.Y, this.Z);
		case UDirection.East:
			return new UOffset(this.X + 1, this.Y, this.Z);
		default:
			return new UOffset(this.X + 1, this.Y + 1, this.Z + 1);
		}
	}

	public UOffset CoordStep(UDirection dir, int value)
	{
		switch (dir)
		{
		case UDirection.Down:
			return new UOffset(this.X, this.Y - value, this.Z);
		case UDirection.Up:
			return new UOffset(this.X, this.Y + value, this.Z);
		case UDirection.North:
			return new UOffset(this.X, this.Y, this.Z - value);
		case UDirection.South:
			return new UOffset(this.X, this.Y, this.Z + value);
		case UDirection.West:
			return new UOffset(this.X - value, this.Y, this.Z);
		case UDirection.East:
			return new UOffset(this.X + value, this.Y, this.Z);
		default:
			return new UOffset(this.X + value, this.Y + value, this.Z + value);
		}
	}

	public UOffset CoordStepOpposite(UDirection dir)
	{
		return this.CoordStep(UDirectionUtils.Opposites[(int)dir]);
	}

	public UOffset CoordStepOpposite(UDirection dir, int value)
	{
		return this.CoordStep(UDirectionUtils.Opposites[(int)dir], value);
	}

	/// <summary>
	/// Rotates a horizontal direction a quarter turn, and GetLeftDir is its inverse. Directions
	/// ordered before North in the enum come back unchanged.
	/// </summary>
	public UDirection GetRightDir(UDirection dir)
	{
		if (dir < UDirection.North)
		{
			return dir;
		}
		switch (dir)
		{
		case UDirection.Down:
			return UDirection.Down;
		case UDirection.Up:
			return UDirection.Up;
		case UDirection.North:
			return UDirection.West;
		case UDirection.South:
			return UDirection.East;
		case UDirection.West:
			return UDirection.South;
		case UDirection.East:
			return UDirection.North;
		default:
			return UDirection.Unknown;
		}
	}

	public UDirection GetLeftDir(UDirection dir)
	{
		if (dir < UDirection.North)
		{
			return dir;
		}
		switch (dir)
		{
		case UDirection.Down:
			return UDirection.Down;
		case UDirection.Up:
			return UDirection.Up;
		case UDirection.North:
			return UDirection.East;
		case UDirection.South:
			return UDirection.West;
		case UDirection.West:
			return UDirection.North;
		case UDirection.East:
			return UDirection.South;
		default:
			return UDirection.Unknown;
		}
	}

	/// <summary>
	/// Treats value as a raw UDirection integer adjusted by the axis of dir. For North or South it
	/// adds value &amp; 2, so 1 stays 1, 2 becomes 4 and 3 becomes 5. For Down or Up it adds 2, and
	/// for West or East it is used as is.
	/// </summary>
	public UDirection GetIndStepDir(UDirection dir, int value)
	{
		if (dir < UDirection.North)
		{
			return dir;
		}
		switch (dir)
		{
		case UDirection.Down:
			return (UDirection)(value + 2);
		case UDirection.Up:
			return (UDirection)(value + 2);
		case UDirection.North:
			return (UDirection)(value + (value & 2));
		case UDirection.South:
			return (UDirection)(value + (value & 2));
		case UDirection.West:
			return (UDirection)value;
		case UDirection.East:
			return (UDirection)value;
		default:
			return UDirection.Unknown;
		}
	}

	/// <summary>
	/// Takes two in-place steps: one along dir, then one along the direction GetIndStepDir derives
	/// from value. If that derived value is none of the six named directions, the second Step takes
	/// its default branch.
	/// </summary>
	public void IndStep(UDirection dir, int value)
	{
		this.Step(dir);
		this.Step(this.GetIndStepDir(dir, value));
	}

	/// <summary>
	/// Squared Euclidean distance, with the 2D vector treated as lying at Z = 0 so this.Z still
	/// counts. For this (1, 2, 3) and vec (4, 6) the result is 9 + 16 + 9 = 34.
	/// </summary>
	public int SquareDist(UVec2i vec)
	{
		int x = vec.X;
		int y = vec.Y;
		int z = 0;
		return (x - this.X) * (x - this.X) + (y - this.Y) * (y - this.Y) + (z - this.Z) * (z - this.Z);
	}

	public int SquareDist(UVec3 vec)
	{
		int x = (int)vec.X;
		int y = (int)vec.Y;
		int z = (int)vec.Z;
		return (x - this.X) * (x - this.X) + (y - this.Y) * (y - this.Y) + (z - this.Z) * (z - this.Z);
	}

	public int SquareDist(UOffset vec)
	{
		int x = vec.X;
		int y = vec.Y;
		int z = vec.Z;
		return (x - this.X) * (x - this.X) + (y - this.Y) * (y - this.Y) + (z - this.Z) * (z - this.Z);
	}

	public int SquareDist(int x, int y, int z)
	{
		return (x - this.X) * (x - this.X) + (y - this.Y) * (y - this.Y) + (z - this.Z) * (z - this.Z);
	}

	/// <summary>
	/// A tagged offset returns the opposite unit offset regardless of its X, Y and Z. Only an
	/// untagged offset is negated per component, so (1, 2, 3) gives an untagged (-1, -2, -3).
	/// </summary>
	public UOffset Opposite()
	{
		switch (this.Direction)
		{
		case UDirection.Down:
			return UOffset.Up;
		case UDirection.Up:
			return UOffset.Down;
		case UDirection.North:
			return UOffset.South;
		case UDirection.South:
			return UOffset.North;
		case UDirection.West:
			return UOffset.East;
		case UDirection.East:
			return UOffset.West;
		default:
			return new UOffset(-this.X, -this.Y, -this.Z);
		}
	}

	/// <summary>
	/// Compares coordinates only, so Up equals new UOffset(0, 1, 0). other must not be null; the
	/// object overload checks that first.
	/// </summary>
	public bool Equals(UOffset other)
	{
		return this.X == other.X && this.Y == other.Y && this.Z == other.Z;
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}
		UOffset uoffset = obj as UOffset;
		return (object)uoffset != null && this.Equals(uoffset);
	}

	/// <summary>
	/// Orders lexicographically by X, then Y, then Z, so (1, 5, 0) precedes (2, 0, 0).
	/// </summary>
	public int CompareTo(UOffset other)
	{
		return this.X != other.X ? this.X.CompareTo(other.X) : this.Y != other.Y ? this.Y.CompareTo(other.Y) : this.Z.CompareTo(other.Z);
	}

	/// <summary>
	/// Returns a raw coordinate difference along the axis of direction, with the sign flipped for
	/// Up, South and East. With this.Y at 5 and other.Y at 2, Down gives 3 and Up gives -3. Other
	/// directions fall back to the lexicographic CompareTo.
	/// </summary>
	public int CompareTo(UOffset other, UDirection direction)
	{
		switch (direction)
		{
		case UDirection.Down:
			return this.Y - other.Y;
		case UDirection.Up:
			return other.Y - this.Y;
		case UDirection.North:
			return this.Z - other.Z;
		case UDirection.South:
			return other.Z - this.Z;
		case UDirection.West:
			return this.X - other.X;
		case UDirection.East:
			return other.X - this.X;
		default:
			return this.CompareTo(other);
		}
	}

	/// <summary>
	/// Hashes X, Y and Z only, matching Equals, so offsets that differ only in their tag get the
	/// same hash.
	/// </summary>
	public override int GetHashCode()
	{
		return UMathUtils.CombineHash32(new int[]
		{
			this.X.GetHashCode(),
			this.Y.GetHashCode(),
			this.Z.GetHashCode()
		});
	}

	public override string ToString()
	{
		// Doubled braces print literally, giving text such as {X:1, Y:2, Z:3}.
		return string.Format("{{X:{0}, Y:{1}, Z:{2}}}", this.X, this.Y, this.Z);
	}

	public UVec3 ToVec3()
	{
		return new UVec3(this.X, this.Y, this.Z);
	}

	/// <summary>
	/// Drops Z, so an offset built from UDirection North or South becomes (0, 0).
	/// </summary>
	public UVec2i ToVec()
	{
		return new UVec2i(this.X, this.Y);
	}

	/// <summary>
	/// Every operator builds a new untagged offset and leaves both operands unchanged.
	/// </summary>
	public static UOffset operator +(UOffset a, UOffset b)
	{
		return new UOffset(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
	}

	public static UOffset operator +(UOffset a, int b)
	{
		return new UOffset(a.X + b, a.Y + b, a.Z + b);
	}

	public static UOffset operator -(UOffset a, UOffset b)
	{
		return new UOffset(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
	}

	public static UOffset operator -(UOffset a, int b)
	{
		return new UOffset(a.X - b, a.Y - b, a.Z - b);
	}

	public static UOffset operator *(UOffset a, UOffset b)
	{
		return new UOffset(a.X * b.X, a.Y * b.Y, a.Z * b.Z);
	}

	public static UOffset operator *(UOffset a, int b)
	{
		return new UOffset(a.X * b, a.Y * b, a.Z * b);
	}

	/// <summary>
	/// Integer division truncates toward zero on each axis, so (7, -7, 0) / 2 is (3, -3, 0). A zero
	/// divisor on any axis throws DivideByZeroException.
	/// </summary>
	public static UOffset operator /(UOffset a, UOffset b)
	{
		return new UOffset(a.X / b.X, a.Y / b.Y, a.Z / b.Z);
	}

	public static UOffset operator /(UOffset a, int b)
	{
		return new UOffset(a.X / b, a.Y / b, a.Z / b);
	}

	/// <summary>
	/// The remainder takes the sign of the left operand, so -3 % 2 gives -1 on that axis. A zero
	/// divisor throws as in division.
	/// </summary>
	public static UOffset operator %(UOffset a, UOffset b)
	{
		return new UOffset(a.X % b.X, a.Y % b.Y, a.Z % b.Z);
	}

	public static UOffset operator %(UOffset a, int b)
	{
		return new UOffset(a.X % b, a.Y % b, a.Z % b);
	}

	/// <summary>
	/// Casting to object compares references without re-entering this operator. Two nulls are equal
	/// and a single null is unequal; otherwise X, Y and Z are compared and Direction is ignored.
	/// </summary>
	public static bool operator ==(UOffset first, UOffset second)
	{
		if ((object)first == null || (object)second == null)
		{
			return (object)first == (object)second;
		}
		return first.X == second.X && first.Y == second.Y && first.Z == second.Z;
	}

	public static bool operator !=(UOffset first, UOffset second)
	{
		return !(first == second);
	}
}
