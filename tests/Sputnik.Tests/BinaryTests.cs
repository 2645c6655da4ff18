using Xunit;

namespace Sputnik.Tests
{
    /// <summary>Binary data functions: pack, bits, ByteBuffer, BinHex, hashes and NBT.</summary>
    public class BinaryTests
    {
        [Fact]
        public void PacksAndUnpacksByFormat()
        {
            var output = SpkRun.Script(
                "$b = pack('nVa3C*', 0x0102, 7, 'ab', 250, 251);\n" +
                "println(binaryexpand($b));\n" +
                "$u = unpack('nbe/Vle/a3txt/C2c', $b);\n" +
                "println($u['be'] . ' ' . $u['le'] . ' ' . $u['txt'] . ' ' . $u['c1'] . ' ' . $u['c2']);\n" +
                "println(unpacksingle('N', packsingle('N', 305419896)));\n" +
                // Uuencoded text without its last newline, a 'z' after a repeated 'C', padding past the string.
                "$q = pack('u', 'hi'); $q = binarymid($q, 0, binarylen($q) - 1);\n" +
                "println(binarylen(pack('C2z1', 1, 2, 'abc')) . ' ' . binarylen(packsingle('a5', 'ab')) . ' ' . unpack('us', $q)['s'] . unpacksingle('u', $q));\n" +
                // A bit string's repeater counts bits; Y and R are big-endian float and double.
                "$u = unpack('B8x/Yf/Rd', pack('B8YR', '10110001', 1.5, 2.25));\n" +
                "println($u['x'] . ' ' . unpacksingle('B8', packsingle('B8', '10110001')) . ' ' . $u['f'] . ' ' . $u['d']);\n" +
                // A pointer specifier takes a plain number as the pointer, and what follows comes after it.
                "$u = unpack('tp/Cc', pack('pC', 5, 7));\n" +
                "println($u['p'] . ' ' . $u['c']);\n");
            Assert.Equal("00000000  01 02 07 00 00 00 61 62  00 FA FB                 |......ab...|\n\n" +
                "258 7 ab 250 251\n305419896\n6 5 hihi\n10110001 10110001 1.5 2.25\n5 7\n", output);
        }

        [Fact]
        public void SetsAndReadsBits()
        {
            var output = SpkRun.Script(
                "$b = binnew(2);\n" +
                // Bit 0 is the highest bit of byte 0; an index past the data changes nothing.
                "println(setbit($b, 0) . setbit($b, 9) . invertbit($b, 0) . setbit($b, 16) . getbit($b, 9) . getbit($b, 0));\n" +
                "println(binarymid($b, 1) == bin(c'@'));\n" +
                "println(bt(0x54455854) . ' ' . tb('TEXT'));\n");
            Assert.Equal("truetruetruefalsetruefalse\ntrue\nTEXT 1413830740\n", output);
        }

        [Fact]
        public void ByteBufferReadsBackWhatWasAppended()
        {
            var output = SpkRun.Script(
                "$b = new ByteBuffer();\n" +
                "$b->AppendInt(-7); $b->AppendPString('hi'); $b->AppendDouble(2.5);\n" +
                // 64-bit tags keep all eight bytes.
                "$b->AppendBt64(0x4142434445464748); $b->AppendTb64(0x0102030405060708);\n" +
                "println($b->Size() . ' ' . $b->ReadInt() . ' ' . $b->ReadPString() . ' ' . $b->ReadDouble());\n" +
                "println($b->ReadBt64() . ' ' . $b->ReadTb64() . ' ' . $b->CanReadByte());\n" +
                // Peeking a length-prefixed value gives what reading it gives.
                "$c = new ByteBuffer(); $c->AppendPString('hi'); $c->AppendPStringn('yo'); $c->AppendString('ok');\n" +
                "println($c->PeekPString() . $c->ReadPString() . ' ' . $c->PeekPStringn() . $c->ReadPStringn() . ' ' . $c->PeekString());\n" +
                // Inserting into a buffer filled to its capacity grows it.
                "$d = new ByteBuffer(binnew(2048)); $d->InsertInt(0, 5);\n" +
                "println($d->Size() . ' ' . $d->ReadInt());\n");
            Assert.Equal("31 -7 hi 2.5\nABCDEFGH 72623859790382856 false\nhihi yoyo ok\n2052 5\n", output);
        }

        [Fact]
        public void BinHexEncodesAndDecodes()
        {
            var output = SpkRun.Script(
                "$h = new BinHex();\n" +
                "$h->$filename = 'test.txt'; $h->$filetype = 'TEXT'; $h->$filecreator = 'ttxt';\n" +
                "$h->$datafork = bin(\"Hello, world!\\n\");\n" +
                "$t = $h->Encode(); println($t);\n" +
                "$g = new BinHex();\n" +
                "println($g->Decode($t) . ' ' . $g->$filename . ' ' . $g->$filetype . ' ' . $g->$datafork);\n" +
                "println($g->Decode('(This file must be converted with BinHex 4.0)\n:!!!:'));\n");
            Assert.Equal("(This file must be converted with BinHex 4.0)\n\n" +
                ":#(4PFh3ZG(Kd!&4&@&4dG(Kd!*!&$J#3\")jf5'9XE'mX)(G[FQaN)3UJP`!!:\n\n" +
                "true test.txt TEXT Hello, world!\n\nfalse\n", output);
        }

        [Fact]
        public void HashesAndChecksumsMatchTheStandardValues()
        {
            var output = SpkRun.Script(
                "$m = 'hello world';\n" +
                "println(binarycrc16($m) . ' ' . binarycrc32($m) . ' ' . binarycrc64($m) . ' ' . binaryhash32($m) . ' ' . binaryhash64($m));\n" +
                "println(binarysha1($m));\n" +
                "filesavebinary(file('h.bin'), bin($m));\n" +
                "println(filemd5(file('h.bin')) . ' ' . filecrc32(file('h.bin')));\n");
            Assert.Equal("14785 222957957 -5057754212900164546 3468387874 5020219685658847592\n" +
                "2AAE6C35C94FCFB415DBE95F408B9CE91EE846ED\n5eb63bbbe01eeed093cb22bb8f5acdc3 222957957\n", output);
        }

        [Fact]
        public void BinarySpinChangesOnlyTheGivenWindow()
        {
            var output = SpkRun.Script(
                "println(binaryspin('abcdef', 1) . ' ' . binaryspin('abcdef', 1, 4) . ' ' . binaryspin('abcdef', 1, 2, 2));\n" +
                "println(binarylen(binaryspin('abcdef', 1, 9)));\n");
            Assert.Equal("`abcde abcdde abbcef\n0\n", output);
        }

        [Fact]
        public void NbtCompoundsSurviveWriteReadAndCompression()
        {
            var output = SpkRun.Script(
                "$c = nbtnew(nbtstringtotype('Compound'), 'root');\n" +
                "nbtcompoundset($c, 'n', 5); nbtcompoundset($c, 's', 'hi'); nbtcompoundset($c, 'l', array(1, 2, 3));\n" +
                "$lx = nbtnew(24); nbtlistexappendtag($lx, nbt(1.5)); nbtlistexappendtag($lx, nbt('x')); nbtcompoundset($c, 'x', $lx);\n" +
                "println(nbttostring($c));\n" +
                "$r = nbtcompoundread(nbtcompoundwrite($c)); $z = nbtcompounddecompress(nbtcompoundcompress($c));\n" +
                "println(nbtcompare($c, $r) . nbtcompare($c, $z) . ' ' . nbtcompoundget($z, 's') . nbtcompoundget($r, 'l')[2] . nbtcompoundget($r, 'x')[0]);\n" +
                "$ml = nbtnew(23, 'ml'); nbtlistappendtag($ml, nbt(1)); nbtlistappendtag($ml, nbt('x')); nbtcompoundset($c, 'ml', $ml); nbtcompoundset($c, 't', 'tail');\n" +
                "println(nbtcompoundget(nbtcompoundread(nbtcompoundwrite($c)), 't'));\n" +
                "println(nbttovar(nbt(array('k' => array(1, 'x'))))['k'][1]);\n");
            Assert.Equal("root:[n:5,s:hi,l:[3 longs],x:2 entries]\ntruetrue hi31.5\ntail\nx\n", output);
        }

        [Fact]
        public void NbtRejectsBadTypesAndDamagedData()
        {
            var output = SpkRun.Script(
                "println(nbtstringtotype('Compound') . ' ' . nbtstringtotype('nope') . ' ' . nbtistypevalid(26));\n" +
                "println(nbtcompoundcount(nbtcompounddecompress('not gzip')) . nbtcompoundcount(nbtcompoundread(op('19ffffff7f'))));\n" +
                "try { nbtnew(99); } catch (Exception $e) { println($e->getMessage()); }\n" +
                "try { nbtcompoundset(nbt(1), 'a', 1); } catch (Exception $e) { println($e->getMessage()); }\n");
            Assert.Equal("25 255 false\n00\nnbtnew() invalid NBT type specified\nnbtcompoundset() expects an nbt compound\n", output);
        }
    }
}
