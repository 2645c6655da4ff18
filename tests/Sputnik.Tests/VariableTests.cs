using Xunit;

namespace Sputnik.Tests
{
    /// <summary>Arrays, hashes, sorting, variables, type checks and casts, run from scripts.</summary>
    public class VariableTests
    {
        [Fact]
        public void ArrayFunctions()
        {
            Assert.Equal("0,3,1,4,5 5 5 0 3,1,4\n4,1,3 truefalse 0,5,10 abc\n3,2 k=7 02\n", SpkRun.Script(
                "$a = array(3, 1); push($a, 4, 5); unshift($a, 0);\n" +
                "println(join($a, \",\") . \" \" . count($a) . \" \" . pop($a) . \" \" . shift($a) . \" \" . join($a, \",\"));\n" +
                "println(join(rev($a), \",\") . \" \" . inarray($a, 4) . inarray($a, 9) . \" \" . join(range(0, 10, 5), \",\") . \" \" . join(range(\"a\", \"c\"), \"\"));\n" +
                "println(join(pop(array(1, 2, 3), 2), \",\") . \" \" . join(keypair(array(\"k\" => 7), 0), \"=\") . \" \" . lbound($a) . ubound($a));"));
            // A descending character range stops at its low bound, even when the step passes it.
            Assert.Equal("c cba\n", SpkRun.Script("println(join(range(\"c\", \"a\", 200), \",\") . \" \" . join(range(\"c\", \"a\"), \"\"));"));
            // removevalue with allValues set removes every match.
            Assert.Equal("2,3\n", SpkRun.Script("$r = array(1, 2, 1, 3, 1); removevalue($r, 1, true); println(join($r, \",\"));"));
        }

        /// <summary>keys/values give every key by default; flag 1 picks integer keys, 2 string keys.</summary>
        [Fact]
        public void HashesAndKeys()
        {
            Assert.Equal("0,x,1 0,1 x 10,30,40 30\n31 truefalse truetrue\nx=30,0=40 truefalsetrue\n", SpkRun.Script(
                "$h = array(10, \"x\" => 30, 40);\n" +
                "println(join(keys($h), \",\") . \" \" . join(keys($h, 1), \",\") . \" \" . join(keys($h, 2), \",\") . \" \" . join(values($h), \",\") . \" \" . join(values($h, 2), \",\"));\n" +
                "println(keycount($h) . keycount($h, 1) . \" \" . iskeyset($h, \"x\") . iskeyset($h, 5) . \" \" . iskeysset($h, array(\"x\", 0)) . iskeysset($h, array(\"x\", 9), 1));\n" +
                "removekey($h, 0); println(joinkv($h, \",\", \"=\") . \" \" . isdictionaryany($h) . islist($h) . islist(array(1, 2)));"));
        }

        [Fact]
        public void Sorting()
        {
            Assert.Equal("a,b,C C,a,b\n2,3,10\ntrue 1,2,3\na=2,z=1 p,q\n10,20\nDoubleArray4\n", SpkRun.Script(
                "println(join(sort(array(\"b\", \"C\", \"a\")), \",\") . \" \" . join(sort(array(\"b\", \"C\", \"a\"), 8), \",\"));\n" +
                "println(join(sort(array(3, 10, 2), 0, function($x, $y) { return $x - $y; }), \",\"));\n" +
                "$t = array(3, 1, 2); println(sort($t, 1) . \" \" . join($t, \",\"));\n" +
                "println(joinkv(sort(array(\"z\" => 1, \"a\" => 2), 2), \",\", \"=\") . \" \" . join(order(array(5 => \"p\", 9 => \"q\"), true), \",\"));\n" +
                "$w = array(1, 2); walk($w, function($k, $v) { return $v * 10; }); println(join($w, \",\"));\n" +
                "$o = order(array(5 => 1.5, 9 => array(3, 4)), true); println(getvartypename($o[0]) . getvartypename($o[1]) . $o[1][1]);"));
        }

        [Fact]
        public void VariablesAndTypeChecks()
        {
            Assert.Equal("7 7 truefalse\nInt64DoubleStringArray 8\ntruetruefalsetruetruetrue\ntruetruetruetruefalsetrue\n5 6 truefalse\n", SpkRun.Script(
                "varset(\"y\", 7); println($y . \" \" . varget(\"y\") . \" \" . isdeclared(\"y\", 1) . isdeclared(\"nope\", 1));\n" +
                "println(getvartypename(5) . getvartypename(1.5) . getvartypename(\"s\") . getvartypename(array()) . \" \" . getvartype(\"String\", true));\n" +
                "println(isvarint64(1) . isvardouble(1.5) . isvarstring(1) . isvarnumeric(\"12\") . isvarunsigned(1u) . isvararrayof(array(1, 2), \"int64\"));\n" +
                "println(isintegercapable(\"12\") . isfloatonly(1.5) . isnan(0.0 / 0.0) . isempty(array()) . istrue(\"\") . signbit(-2));\n" +
                "$f = 1; setflags($f, 4); println($f . \" \" . unsetflags(7, 1) . \" \" . hasflag(6, 2) . hasflagany(6, 1, 8));"));
        }

        [Fact]
        public void Casting()
        {
            Assert.Equal("42 3 1 44 -56 65535 4294967295 18446744073709551615\n2.5 1.5 truefalse CharA Float IntPtr\n24 true false\n3 1\n", SpkRun.Script(
                "println(int(\"42\") . \" \" . int(3.9) . \" \" . int(4294967297) . \" \" . byte(300) . \" \" . sbyte(200) . \" \" . ushort(-1) . \" \" . uint(-1) . \" \" . uint64(-1));\n" +
                "println(double(\"2.5\") . \" \" . string(1.5) . \" \" . bool(\"1\") . bool(0) . \" \" . getvartypename(char(65)) . char(65) . \" \" . getvartypename(float(1)) . \" \" . getvartypename(ptr(1)));\n" +
                "$g = guid(); println(strlen(string($g)) . \" \" . (string(guid(string($g))) == string($g)) . \" \" . istrue(guid(null)));\n" +
                "println(strlen(binary(\"abc\")) . \" \" . classof(\"stdclass\", array(\"a\" => 1))->$a);"));
        }

        /// <summary>unset of an element removes it; clone takes strings and unsigned values; join of a
        /// non-array is empty.</summary>
        [Fact]
        public void UnsetCloneAndJoinOfNonArrays()
        {
            Assert.Equal("1,3 2 b=2\nabc UInt64 []\n", SpkRun.Script(
                "$a = array(1, 2, 3); unset($a[1]); $h = array(\"a\" => 1, \"b\" => 2); unset($h[\"a\"]);\n" +
                "println(join($a, \",\") . \" \" . count($a) . \" \" . joinkv($h, \",\", \"=\"));\n" +
                "println(clone(\"abc\") . \" \" . getvartypename(clone(10u)) . \" [\" . join(\"abc\", \",\") . joinkv(5) . \"]\");"));
        }

        /// <summary>The third argument of isvar/isvarclass/isvarobj asks for inherited types; whole numbers
        /// with a negative fraction or of floating type.</summary>
        [Fact]
        public void InheritanceAndWholeNumberChecks()
        {
            Assert.Equal("falsetruetrue falsetrue falsetrue\nfalsetruetruefalse\n", SpkRun.Script(
                "class Base { }\nclass Child inherits 'Base' { }\n$c = new Child();\n" +
                "println(isvar($c, \"Base\") . isvar($c, \"Base\", true) . isvar($c, \"child\") . \" \" . isvarclass($c, \"base\") . isvarclass($c, \"base\", true) . \" \" . isvarobj($c, \"base\") . isvarobj($c, \"base\", true));\n" +
                "println(iswholenumberonly(-3.5) . iswholenumberonly(3.0) . iswholenumbercapable(3.0) . iswholenumbercapable(2.5));"));
        }

        /// <summary>Bad guid/ukey text raises an exception the script can catch; ranges ending at the
        /// type's limit end there.</summary>
        [Fact]
        public void BadKeyTextAndRangeLimits()
        {
            const string bad = "The input is not a valid Base-64 string as it contains a non-base 64 character, more than two padding characters, or an illegal character among the padding characters.\n";
            Assert.Equal(bad + bad + "9223372036854775806,9223372036854775807 1\n",
                SpkRun.Script(
                    "try { guid(\"not base64!\"); } catch (Exception $e) { println($e->getMessage()); }\n" +
                    "try { ukey(\"??\"); } catch (Exception $e) { println($e->getMessage()); }\n" +
                    "$m = long(9223372036854775807);\n" +
                    "println(join(range($m - 1, $m), \",\") . \" \" . count(range(-$m, -$m + 1, 5)));"));
        }
    }
}
