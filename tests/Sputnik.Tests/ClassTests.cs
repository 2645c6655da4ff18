using Xunit;
using static Sputnik.Tests.SpkRun;

namespace Sputnik.Tests
{
    /// <summary>Classes, the internal classes, enums, macros and the class functions, run from Sputnik.exe.</summary>
    public class ClassTests
    {
        [Fact]
        public void ClassesWithInheritanceStaticsAndOverloads()
        {
            // The class's own initial value of $name wins over the inherited one.
            var output = SpkRun.Script(
                "class Shape { my $name = 'shape'; 'a' function Area() {} function Describe() { return $name . ' ' . $@this->Area(); } }\n" +
                "class Sq inherits 'Shape' {\n" +
                "  my $side; my $name = 'sq';\n" +
                "  function __construct($s) { $side = $s; Sq:$made++; }\n" +
                "  function __constructstatic() { Sq:$made = 0; }\n" +
                "  'ao' function Area() { return $side * $side; }\n" +
                "  function __opPlusEq($o, $self) { return new Sq($side + $o->$side); }\n" +
                "  function __opEquate($o) { return $side == $o->$side; }\n" +
                "  function __tostring() { return 'Sq' . $side; }\n" +
                "  function __call($fn, $a) { return \"$fn($a)\"; }\n" +
                "  function __invoke($x) { return $x * $side; }\n" +
                "  function __destruct() { println('bye ' . $side); }\n" +
                "}\n" +
                "$a = new Sq(2); $b = new Sq(3); $c = $a + $b;\n" +
                "println($a->Describe(), 'c=' . $c, $c == new Sq(5), $a->Missing(1), $b(10), $a ~~ Shape, Sq:$made);\n" +
                "unset($a);");
            Assert.Equal(Lines("sq 4", "c=Sq5", "true", "missing(1)", 30, "true", 4, "bye 2"), output);
            // A replaced class that inherits its own child makes a loop; it is reported, not recursed into.
            Assert.Equal(Lines("Exception (ClassNotDefined):", "Class 'c' has a circular inheritance through class 'a'!"),
                SpkRun.Script("class A { } class B inherits 'A' { } 'r' class A inherits 'B' { } class C inherits 'A' { }"));
        }

        [Fact]
        public void InternalClassesRunTheirMethodsAndOperators()
        {
            var output = SpkRun.Script(
                "$p = new Point(3, 4); $p *= 2; $p->Offset(1, 1);\n" +
                "$r = new Rect(0, 0, 10, 10);\n" +
                "$n = new BigInt('123456789012345678901234567890');\n" +
                "$sb = new StringBuilder('ab'); $sb .= 'cd'; $sb->Insert(0, '>');\n" +
                "$bb = new ByteBuffer(); $bb->AppendShort(515); $bb->AppendString('hi'); $bb->SetPos(0);\n" +
                "$bh = new BinHex(); $bh->$filename = 'a.txt'; $bh->$datafork = 'Hello';\n" +
                "$back = new BinHex(); $back->Decode($bh->Encode());\n" +
                "println($p, $r->Contains(new Point(5, 5)), $n * 2, $n->IsEven(), $sb . '|' . $sb->Size() . '|' . $sb->Peek(9) . $sb->ToString(1, 9),\n" +
                "  $bb->Size() . ':' . $bb->ReadShort() . $bb->ReadString(2), $back->$filename . '=' . $back->$datafork);");
            Assert.Equal(Lines("{X=7, Y=9}", "true", "246913578024691357802469135780", "true", ">abcd|5|>abcdabcd", "8:515hi", "a.txt=Hello"), output);
            // Offset returns the moved instance itself, so its result can be used or chained.
            Assert.Equal(Lines("{X=3, Y=4, W=3, H=4}", "{X=2, Y=3, W=3, H=4}", "{X=2, Y=3}", "{X=2.5, Y=2}"), SpkRun.Script(
                "$r = new Rect(1, 2, 3, 4);\n" +
                "println($r->Offset(1, 1)->Offset(new Rect(1, 1, 0, 0)), (new Rectf(1, 2, 3, 4))->Offset(1, 1), (new Point(1, 2))->Offset(1, 1), (new Pointf(1, 1))->Offset(1.5, 1));"));
        }

        [Fact]
        public void EnumsCountUpFromDefaultsFlagsAndSteps()
        {
            var output = SpkRun.Script(
                "enum Color { $Red, $Green = 5, $Blue }\n" +
                "'f' enum Perm { $R, $W, $X, $D }\n" +
                "'i:10' enum Step { $a, $b, $c }\n" +
                "enum { $One = 1, $Two }\n" +
                "enumcreate('dyn'); enumadd('dyn', 'k', 42);\n" +
                "println(Color->$Blue, Perm->$R . Perm->$W . Perm->$X . Perm->$D, Step->$c, $Two, Dyn->$k,\n" +
                "  enumvaluetokey('color', 5), enumsum('color'), join(enumkeys('color'), ','), enumhaskey('color', 'red'), enumexists('nope'));");
            Assert.Equal(Lines(6, "0124", 20, 2, 42, "green", 11, "red,green,blue", "true", "false"), output);
        }

        [Fact]
        public void MacrosBuiltInAndAddedByScripts()
        {
            var output = SpkRun.Script(
                "$n = 0; function tick() { global $n; $n++; return 't' . $n; }\n" +
                "macroadd('tk', &tick); macroadd('answer', 42);\n" +
                "println(@IntMax, @Int32Size, @tk, @tk, @answer, @NoSuchMacro === null, macroexists('pi'));\n" +
                "macrodel('answer'); println(macroexists('answer'));\n" +
                "try { macroadd('tk', 1); } catch (Exception $e) { println($e->GetMessage()); }");
            Assert.Equal(Lines(2147483647, 4, "t1", "t2", 42, "true", "true", "false", "macroadd() there is already a macro named 'tk'"), output);
        }

        [Fact]
        public void ClassFunctionsInspectAndChangeClasses()
        {
            var output = SpkRun.Script(
                "class A { my $x = 1; function F() { return 'A' . $x; } }\n" +
                "class B inherits 'A' { my $y = 2; }\n" +
                "$b = new B();\n" +
                "classaddfunc('b', 'function H($q) { return \"h$q\"; }');\n" +
                "$n = newclassfromarray('a', array('x' => 55)); $c = convertclass($n, 'b');\n" +
                "println($b->H(3), join(getclassvarlist($b), ','), join(getclassinherited($b), ','), hasclassinherited($b, 'a'),\n" +
                "  getclassname($c) . $c->F(), classfuncexists('b', 'h'), unsetclassfunc('a', 'f'), classfuncexists('a', 'f'), classexists('point'));");
            Assert.Equal(Lines("h3", "x,y", "a", "true", "bA55", "true", "true", "false", "true"), output);
            // Arguments after the field array go to the constructor; __wakeup runs on the new object;
            // unsetclass finds a class named with capitals.
            Assert.Equal(Lines("A1 woken", "true"), SpkRun.Script(
                "class P { my $a; my $x; function __construct($p) { $a = $p; } function __wakeup() { $x = 'woken'; } }\n" +
                "$o = newclassfromarray('p', array('x' => 1), 'A'); $n = convertclass($o, 'p', true); println($o->$a . $o->$x . ' ' . $n->$x);\n" +
                "class Foo { } println(unsetclass('Foo'));"));
        }

        [Fact]
        public void PointAndRectOperatorsGiveNewValuesAndLeaveOperandsAlone()
        {
            var output = SpkRun.Script(
                "$p = new Point(5, 5);\n" +
                "println($p - new Point(1, 2), $p * 2, $p - 1, $p, new Rect(1, 2, 3, 4) * 2, new Rectf(2, 2, 3, 3) - new Rectf(1, 1, 1, 1));");
            Assert.Equal(Lines("{X=4, Y=3}", "{X=10, Y=10}", "{X=4, Y=4}", "{X=5, Y=5}", "{X=2, Y=4, W=6, H=8}", "{X=1, Y=1, W=2, H=2}"), output);
        }

        [Fact]
        public void ErrorsOfInternalClassesReachTheCallersCatch()
        {
            // Native methods raise on the instance's own stack; the caller's catch gets the error.
            var output = SpkRun.Script(
                "try { new Bitmap('none.png'); println('made'); } catch (Exception $e) { println($e->GetMessage()); }\n" +
                "try { (new BigInt(5))->Add(); } catch (Exception $e) { println($e->GetMessage()); }\n" +
                "(new BigInt(5))->Pow();\n" +
                "println('not reached');");
            Assert.Equal(Lines("new Bitmap() could not create a bitmap from the input given", "bigint->Add() requires 1 or 2 params",
                "Exception (FunctionWrongParamCount):", "bigint->Pow() requires 1 or 2 params"), output);
        }

        [Fact]
        public void UnsetUsingAndTryResourcesRunTheDestructor()
        {
            var output = SpkRun.Script(
                "class R { my $n; function __construct($x) { $n = $x; } function __destruct() { println('bye ' . $n); } }\n" +
                "using ($u = new R('using')) { println('in using'); }\n" +
                "try ($t = new R('try')) { println('in try'); }\n" +
                "$a = array(new R('array')); unset($a);\n" +
                "$e = new Exception('gone'); $k = $e; unset($e);\n" +
                "try { throw $k; } catch (Exception $x) { println('caught ' . $x->GetMessage()); }");
            Assert.Equal(Lines("in using", "bye using", "in try", "bye try", "bye array", "caught No exception class found on variable"), output);
        }
    }
}
