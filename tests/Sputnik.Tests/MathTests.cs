using Xunit;

namespace Sputnik.Tests
{
    /// <summary>Math built-ins and the BigInt class, run from scripts.</summary>
    public class MathTests
    {
        [Fact]
        public void MathFunctions()
        {
            Assert.Equal("3 4 1024 3 1234.57 1300\n-2 2 truefalse true 11111111\n8 14 6 5 3 0.785398163397448\n",
                SpkRun.Script(
                    "println(abs(-3) . \" \" . sqrt(16) . \" \" . pow(2, 10) . \" \" . round(2.5) . \" \" . round(1234.5678, 2) . \" \" . round(1250, -2));\n" +
                    "println(floor(-1.5) . \" \" . ceiling(1.2) . \" \" . isprime(97) . isprime(91) . \" \" . ispoweroftwo(64) . \" \" . baseconv(\"ff\", 16, 2));\n" +
                    "println(bitand(12, 10) . \" \" . bitor(12, 10) . \" \" . bitxor(12, 10) . \" \" . dist2d(0, 0, 3, 4) . \" \" . dist3d(0, 0, 0, 1, 2, 2) . \" \" . atan2(1, 1));"));
        }

        /// <summary>BigInt operands of both kinds: another BigInt and a plain number.</summary>
        [Fact]
        public void BigIntArithmeticAndComparison()
        {
            Assert.Equal("123456789012345678901234567900\n1234567890123456789012345678900\ntruetruetruefalse\ntrue\n1000000000000000000000000000000\n445\n",
                SpkRun.Script(
                    "$a = new BigInt(\"123456789012345678901234567890\"); $b = new BigInt(10);\n" +
                    "println($a + $b);\nprintln($a * $b);\n" +
                    "println(($b == new BigInt(10)) . ($b == 10) . ($b < 11) . ($b > $a));\n" +
                    "println($a <> $b);\n" +
                    "println($b->Pow(30));\nprintln(new BigInt(4)->ModPow(13, 497));"));
        }

        /// <summary>Seeding repeats the sequence; int64 ranges wider than long.MaxValue are spread over the whole span; inclusive maxima and byte 255 come up.</summary>
        [Fact]
        public void RandomGenerator()
        {
            Assert.Equal("truetruetrue\ntruetrue4\ntruetrue\n", SpkRun.Script(
                "randomseedset(7); $a = randomint32(); $b = randomdouble(2, 3);\n" +
                "randomseedset(7); println(($a == randomint32()) . ($b == randomdouble(2, 3)) . ($b >= 2 && $b <= 3));\n" +
                "$ok = true; $pos = 0; $m = long(9223372036854775807);\n" +
                "for ($i = 0; $i < 40; $i++) { $v = randomint64(-5, 5); if ($v < -5 || $v >= 5) $ok = false; if (randomint64(-$m, $m) > 0) $pos++; }\n" +
                "println($ok . ($pos > 5) . binarylen(randomseedbin(4)));\n" +
                "randomseedset(7); $hit = 0; $bin = randombytes(2000); $ff = false; for ($i = 0; $i < 2000; $i++) if ($bin[$i] == 255) $ff = true;\n" +
                "for ($i = 0; $i < 20; $i++) if (randombyte(0, 1) == 1 && randomint32(5, 6) == 6 && randomuint32(1) == 1) $hit++;\n" +
                "println($ff . ($hit > 0));"));
        }

        /// <summary>Hashes follow the values, not the value objects, so equal values hash alike.</summary>
        [Fact]
        public void CombineHashesByValue()
        {
            Assert.Equal("truetruetrue\ntruetrue\n", SpkRun.Script(
                "println((combinehash32(\"ab\", 5) == combinehash32(\"a\" . \"b\", 5)) . (combinehash32(1, 2) == combinehash32(array(1, 2))) . (combinehash32(1, 2) != combinehash32(2, 1)));\n" +
                "println((combinehash64(1.5, array(1)) == combinehash64(1.5, array(1))) . (combinehash64(\"x\") != combinehash64(\"y\")));"));
        }

        [Fact]
        public void ErrorsAndNumericText()
        {
            Assert.Equal("abs() requires 1 param\nbaseconv() invalid source base 1\nbaseconv() invalid digit 'z' for base 10\n0 3 true 8\n",
                SpkRun.Script(
                    "try { abs(); } catch (Exception $e) { println($e->getMessage()); }\n" +
                    "try { baseconv(\"12\", 1, 10); } catch (Exception $e) { println($e->getMessage()); }\n" +
                    "try { baseconv(\"zz\", 10, 2); } catch (Exception $e) { println($e->getMessage()); }\n" +
                    "println(abs(\"x\") . \" \" . sqrt(\"9\") . \" \" . isprime(\"7\") . \" \" . pow(\"2\", 3));"));
        }
    }
}
