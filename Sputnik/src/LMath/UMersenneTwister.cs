using System;
using Sputnik.LBinary;

namespace Sputnik.LMath;

/// <summary>
/// Mersenne Twister Random Number Generator
/// </summary>
public sealed class UMersenneTwister
{
    /// <summary>
    /// Constructor
    /// </summary>
    public UMersenneTwister()
    {
        // 5489 is the default seed. Two default-constructed instances produce the same sequence.
        Seed(5489U);
    }

    /// <summary>
    /// Constructor with a given seed
    /// </summary>
    /// <param name="seed">R seed value</param>
    public UMersenneTwister(uint seed)
    {
        Seed(seed);
    }

	/// <summary>
	/// Initializes the state vector from the given seed
	/// </summary>
	public void Seed(uint seed)
    {
        _mt[0] = seed;
        for (var i = 1; i < N; i++)
        {
            // The cast back to uint keeps only the low 32 bits of the product. Adding the index i
            // keeps the state words from repeating when neighbouring values are equal.
            _mt[i] = (uint)((long)(1812433253UL * (_mt[i - 1] ^ (_mt[i - 1] >> 30))) + i);
        }

        // Setting _mti to N forces a full regeneration of the state on the next NextUnsigned call,
        // so a reseed takes effect immediately.
        _mti = N;
    }

    /// <summary>
    /// This Mersenne twister fills the buffer up with 624 32 bit integers
    /// and then returns the values on demand.  Whenever the buffer runs out
    /// of values it refills the buffer again with another 624 values.
    /// </summary>
    public uint NextUnsigned()
    {
        uint y;
        // we're out of random numbers, make more.
        if (_mti >= N)
        {
            int kk;
            // This first pass reads _mt[kk + M], which stays inside the array while kk < N - M,
            // that is, while kk < 227.
            for (kk = 0; kk < N - M; kk++)
            {
                // y takes the top bit of the current word and the low 31 bits of the next word.
                y = (_mt[kk] & 0x80000000) | (_mt[kk + 1] & 0x7fffffff);
                // Mag01 selects 0 or the twist constant by the low bit of y, so the XOR needs no
                // branch.
                _mt[kk] = _mt[kk + M] ^ (y >> 1) ^ Mag01[(int)(y & 1)];
            }

            // For the remaining words kk + M would run past the end, so kk + (M - N) wraps the
            // lookup back to the start of the array. These words read values that this pass has
            // already rewritten.
            for (; kk < N - 1; kk++)
            {
                y = (_mt[kk] & 0x80000000) | (_mt[kk + 1] & 0x7fffffff);
                _mt[kk] = _mt[kk + (M - N)] ^ (y >> 1) ^ Mag01[(int)(y & 1)];
            }

            // The last word pairs with _mt[0], closing the circular state.
            y = (_mt[N - 1] & 0x80000000) | (_mt[0] & 0x7fffffff);
            _mt[N - 1] = _mt[M - 1] ^ (y >> 1) ^ Mag01[(int)(y & 1)];

            _mti = 0;
        }

        y = _mt[_mti++];
        // Tempering steps. Their order and masks must stay as they are, or the output sequence for
        // a given seed changes.
        y ^= y >> 11;
        y ^= (y << 7) & 0x9d2c5680;
        y ^= (y << 15) & 0xefc60000;
        y ^= y >> 18;

        return y;
    }

	/// <summary>
	/// Returns a random number from 0 to max inclusive
	/// </summary>
	public uint NextUnsigned(uint max)
    {
        if (max == 0)
        {
            return 0;
        }

        var maxInc = (ulong)max;
        // The draw is scaled to [0, max + 1), so each value from 0 to max is equally likely. For
        // example, max = 10 with a draw of half uint.MaxValue gives 5.
        return (uint)(ulong)(NextUnsigned() * ((maxInc + 1.0) / 4294967296.0));
    }

	/// <summary>
	/// Returns a random number from min to max inclusive
	/// </summary>
	public uint NextUnsigned(uint min, uint max)
    {
        if (min > max || min == max)
        {
            return min;
        }

        // The span is computed in ulong before the draw is scaled to [0, span + 1).
        var maxInc = max - (ulong)min;
        return (uint)((ulong)(NextUnsigned() * ((maxInc + 1.0) / 4294967296.0)) + min);
    }

	/// <summary>
	/// Returns a random number from 0 to int.MaxValue inclusive
	/// </summary>
	public int Next()
    {
        // Shifting right by one clears the sign bit, so the result is never negative.
        return (int)(NextUnsigned() >> 1);
    }

	/// <summary>
	/// Returns a random number from int.MinValue to max inclusive
	/// </summary>
	public int Next(int max)
    {
        if (int.MinValue == max)
        {
            return int.MinValue;
        }

        // When max is zero or above, max - int.MinValue wraps in unchecked int arithmetic and goes
        // negative. For example 0 - int.MinValue gives int.MinValue, so the long branch below is
        // taken.
        var maxInc = max - int.MinValue;
        if (maxInc < 0)
        {
            var longMaxInc = max - (long)-2147483648L;
            return (int)((long)(NextUnsigned() * ((longMaxInc + 1.0) / 4294967296.0)) + -2147483648L);
        }

        return (int)(NextUnsigned() * ((maxInc + 1.0) / 4294967296.0)) + int.MinValue;
    }

	/// <summary>
	/// Returns a random number from min to max inclusive
	/// </summary>
	public int Next(int min, int max)
    {
        if (min > max || min == max)
        {
            return min;
        }

        // If the span exceeds int.MaxValue, for example min = -2 and max = int.MaxValue, the
        // subtraction wraps negative and the span is redone in long.
        var maxInc = max - min;
        if (maxInc < 0)
        {
            var longMaxInc = max - (long)min;
            return (int)((long)(NextUnsigned() * ((longMaxInc + 1.0) / 4294967296.0)) + min);
        }

        return (int)(NextUnsigned() * ((maxInc + 1.0) / 4294967296.0)) + min;
    }

	/// <summary>
	/// Returns a random 64-bit unsigned number
	/// </summary>
	public ulong NextUnsignedLong()
    {
        var buffer = new byte[8];
        NextBytes(ref buffer);
        return UBitConverter.ToUInt64(buffer, 0);
    }

	/// <summary>
	/// Returns a random number from 0 to max exclusive
	/// </summary>
	public ulong NextUnsignedLong(ulong max)
    {
        if (max == 0)
        {
            return 0;
        }

        var buffer = new byte[8];
        NextBytes(ref buffer);
        var r = UBitConverter.ToUInt64(buffer, 0);
        return r % max;
    }

	/// <summary>
	/// Returns a random number from min to max exclusive
	/// </summary>
	public ulong NextUnsignedLong(ulong min, ulong max)
    {
        if (min > max || min == max)
        {
            return min;
        }

        var buffer = new byte[8];
        NextBytes(ref buffer);
        var r = UBitConverter.ToUInt64(buffer, 0);
        return r % (max - min) + min;
    }

	/// <summary>
	/// Returns a random 64-bit signed number
	/// </summary>
	public long NextLong()
    {
        var buffer = new byte[8];
        NextBytes(ref buffer);
        return UBitConverter.ToInt64(buffer, 0);
    }

	/// <summary>
	/// Returns a random number from long.MinValue up to max
	/// </summary>
	public long NextLong(long max)
    {
        if (long.MinValue == max)
        {
            return long.MinValue;
        }

        var buffer = new byte[8];
        NextBytes(ref buffer);
        var r = UBitConverter.ToUInt64(buffer, 0);
        // The span is taken in ulong: from long.MinValue to any max >= 0 it passes long.MaxValue.
        return unchecked((long)(r % ((ulong)max - (ulong)long.MinValue) + (ulong)long.MinValue));
    }

	/// <summary>
	/// Returns a random number from min to max exclusive
	/// </summary>
	public long NextLong(long min, long max)
    {
        if (min > max || min == max)
        {
            return min;
        }

        var buffer = new byte[8];
        NextBytes(ref buffer);
        var r = UBitConverter.ToUInt64(buffer, 0);
        // The span is taken in ulong, as from -10 to long.MaxValue it passes long.MaxValue.
        return unchecked((long)(r % ((ulong)max - (ulong)min) + (ulong)min));
    }

	/// <summary>
	/// Returns a random number from 0 to 1 inclusive
	/// </summary>
	public float NextFloat()
    {
        // The product is in float precision, so nearby uint values can round to the same float.
        return NextUnsigned() * (1.0f / uint.MaxValue);
    }

	/// <summary>
	/// Returns a random number from 0 to max inclusive
	/// </summary>
	public float NextFloat(float max)
    {
        // A negative max, or one closer to zero than float.Epsilon, returns 0 without drawing a
        // number.
        if (0 > max || Math.Abs(0 - max) < float.Epsilon)
        {
            return 0;
        }

        return 0 + NextFloat() * (max - 0);
    }

	/// <summary>
	/// Returns a random number from min to max inclusive
	/// </summary>
	public float NextFloat(float min, float max)
    {
        if (min > max || Math.Abs(min - max) < float.Epsilon)
        {
            return min;
        }

        return min + NextFloat() * (max - min);
    }

	/// <summary>
	/// Returns a random number from 0 to 1 inclusive
	/// </summary>
	public double NextDouble()
    {
        // Dividing by uint.MaxValue maps 0 to 0.0 and uint.MaxValue to 1.0, so both ends are
        // inclusive.
        return NextUnsigned() * (1.0 / uint.MaxValue);
    }

	/// <summary>
	/// Returns a random number from 0 to max inclusive
	/// </summary>
	public double NextDouble(double max)
    {
        if (0 > max || Math.Abs(0 - max) < double.Epsilon)
        {
            return 0;
        }

        return 0 + NextDouble() * (max - 0);
    }

	/// <summary>
	/// Returns a random number from min to max inclusive
	/// </summary>
	public double NextDouble(double min, double max)
    {
        if (min > max || Math.Abs(min - max) < double.Epsilon)
        {
            return min;
        }

        return min + NextDouble() * (max - min);
    }

	/// <summary>
	/// Returns a random signed byte from sbyte.MinValue to sbyte.MaxValue
	/// </summary>
	public sbyte NextUnsignedByte()
    {
        return (sbyte)Next(sbyte.MinValue, sbyte.MaxValue);
    }

	/// <summary>
	/// Returns a random signed byte from sbyte.MinValue to max
	/// </summary>
	public sbyte NextUnsignedByte(sbyte max)
    {
        return (sbyte)Next(sbyte.MinValue, max);
    }

	/// <summary>
	/// Returns a random number from min to max inclusive
	/// </summary>
	public sbyte NextUnsignedByte(sbyte min, sbyte max)
    {
        return (sbyte)Next(min, max);
    }

	/// <summary>
	/// Returns a random byte from 0 to byte.MaxValue
	/// </summary>
	public byte NextByte()
    {
        return (byte)Next(byte.MinValue, byte.MaxValue);
    }

	/// <summary>
	/// Returns a random number from 0 to max inclusive
	/// </summary>
	public byte NextByte(byte max)
    {
        return (byte)Next(byte.MinValue, max);
    }

	/// <summary>
	/// Returns a random number from min to max inclusive
	/// </summary>
	public byte NextByte(byte min, byte max)
    {
        return (byte)Next(min, max);
    }

	/// <summary>
	/// Puts a random set of bytes into the specified byte array
	/// </summary>
	public void NextBytes(ref byte[] buffer)
    {
        // A null buffer is left untouched and no numbers are drawn.
        if (buffer == null)
        {
            return;
        }

        for (var i = 0; i < buffer.Length; i++)
        {
            // Next(0, 255) is inclusive at both ends, so every byte value can occur. Each byte
            // costs one full NextUnsigned draw.
            buffer[i] = (byte)Next(byte.MinValue, byte.MaxValue);
        }
    }

	public byte[] NextBytes(int size)
    {
        var result = new byte[size];

        for (var i = 0; i < result.Length; i++)
        {
            result[i] = (byte)Next(byte.MinValue, byte.MaxValue);
        }

        return result;
    }

#pragma warning disable

    #region Constant Variables

    /// <summary>
    /// The length of the state vector filed with values from the seed
    /// </summary>
    private const int N = 624;

	private const int M = 397;

	private static readonly uint[] Mag01 = {0x0U, 0x9908b0dfU};

	#endregion

	#region Static / RunTime Variables

	/// <summary>
	/// Both constructors call Seed, which sets _mti to N and overwrites this initial value.
	/// </summary>
	private int _mti = N + 1; //mti==N+1 means mt[N] is not initialized

	/// <summary>
	/// The state vector
	/// </summary>
	private readonly uint[] _mt = new uint[N];

    #endregion

#pragma warning restore
}
