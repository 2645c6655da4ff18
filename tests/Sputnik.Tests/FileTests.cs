using Xunit;

namespace Sputnik.Tests
{
    /// <summary>File system functions: files, streams, directories and paths.</summary>
    public class FileTests
    {
        [Fact]
        public void SavesLoadsCopiesAndDeletesFiles()
        {
            var output = SpkRun.Script(
                "$f = file('a.txt');\n" +
                "println(filesave($f, \"one\\ntwo\", 'ascii') . fileappend($f, '!'));\n" +
                "println(fileload($f) . '|' . filesize($f) . '|' . count(fileloadlines($f)));\n" +
                "println(filecopy($f, file('b.txt')) . filedelete(file('b.txt')) . fileexists(file('b.txt')));\n" +
                // A plain text file without a BOM is text, bytes that do not decode are not.
                "filesavebinary(file('c.bin'), op('00ff10'));\n" +
                "println(fileistext($f) . fileistext(file('c.bin')) . binarylen(fileloadbinary(file('c.bin'))));\n");
            Assert.Equal("truetrue\none\ntwo!|8|2\ntruetruefalse\ntruefalse3\n", output);
            // Binary content given to filecreate and fileappend is written as its bytes.
            Assert.Equal("4true\n", SpkRun.Script("filecreate(file('d.bin'), op('00ff10')); fileappend(file('d.bin'), op('ff')); println(filesize(file('d.bin')) . (fileloadbinary(file('d.bin')) == op('00ff10ff')));"));
            // Hashing a file lets it go, so it can be written to afterwards.
            Assert.Equal("true\n", SpkRun.Script("$f = file('h.txt'); filesave($f, 'a', 'ascii'); filesha1($f); println(fileappend($f, 'b'));"));
            // UTF-16 files with either byte-order mark are text.
            Assert.Equal("truetrue\n", SpkRun.Script("filesave(file('u.txt'), 'hi', 'unicode'); filesave(file('b.txt'), 'hi', 'bigendianunicode'); println(fileistext(file('u.txt')) . fileistext(file('b.txt')));"));
            // The -z file test is true for an empty file only.
            Assert.Equal("truefalse\n", SpkRun.Script("filesave(file('e.txt'), '', 'ascii'); filesave(file('f.txt'), 'x', 'ascii'); println((-z 'e.txt') . (-z 'f.txt'));"));
        }

        [Fact]
        public void StreamsWriteSeekAndRead()
        {
            var output = SpkRun.Script(
                "$s = fileopen(file('s.bin'), 'c/rw');\n" +
                "println(filewrite($s, 'hello') . filewritebyte($s, 33) . filelength($s));\n" +
                "println(fileseek($s, -4, 'e') . fileread($s, 2) . filereadbyte($s) . fileposition($s));\n" +
                "fileseek($s, 0); $b = binnew(3); println(filereadinto($s, $b, 1, 2) . binarymid($b, 1));\n" +
                "fileseek($s, 0, 'e'); println(filereadbyte($s));\n" +
                "fileclose($s);\n" +
                "try { fileread($s, 1); } catch (Exception $e) { println($e->getMessage()); }\n");
            Assert.Equal("truetrue6\ntruell1115\n2he\n-1\nfileread() expects a file stream\n", output);
            // A write-only mode alone opens for writing.
            Assert.Equal("ok\n", SpkRun.Script("$w = fileopen(file('w.txt'), 'c'); filewrite($w, 'ok'); fileclose($w); println(fileload(file('w.txt')));"));
        }

        [Fact]
        public void DirectoriesAreMadeListedCopiedAndDeleted()
        {
            var output = SpkRun.Script(
                "$d = dircreate(dir('top/sub'));\n" +
                "filesave($d . 'a.txt', '1'); filesave(file('top/b.log'), '2');\n" +
                "println(dirfilecount(dir('top')) . dirfilecount(dir('top'), '', true) . dirdirectorycount(dir('top')));\n" +
                "$g = dirglob(dir('top'), '*.txt', true); println(count($g) . filegetname($g[0]));\n" +
                "println(dircopy(dir('top'), dir('copy')) . fileexists(file('copy/sub/a.txt')));\n" +
                // Without the recursive flag a folder that still holds files stays.
                "println(dirdelete(dir('top')) . dirdelete(dir('top'), true) . direxists(dir('top')));\n");
            Assert.Equal("121\n1a.txt\ntruetrue\nfalsetruefalse\n", output);
            // A folder that cannot be made two levels down fails the whole copy.
            Assert.Equal("false\n", SpkRun.Script("dircreate(dir('t/s/d')); dircreate(dir('c/s')); filesave(file('c/s/d'), 'x'); println(dircopy(dir('t'), dir('c')));"));
        }

        [Fact]
        public void PathsSplitIntoNamesAndSegments()
        {
            var output = SpkRun.Script(
                "$p = dircreate(dir('srv/data')) . 'log.old.txt'; filesave($p, '');\n" +
                "println(filegetname($p) . '|' . filegetextension($p) . '|' . filegetnamewithoutextension($p));\n" +
                "println(pathgetsegmentcount($p) . pathgetsegment($p, 1) . '|' . $p[2]);\n" +
                "$p[1] = 'opt'; println(filegetpath($p));\n" +
                "println(file('/'));\n");
            Assert.Equal("log.old.txt|.txt|log.old\n3data|log.old.txt\nsrv/opt/log.old.txt\n{DirectoryRef;Path=/}\n", output);
        }

        [Fact]
        public void MissingFilesAndBadArgumentsAreRejected()
        {
            var output = SpkRun.Script(
                "$m = file('missing.txt');\n" +
                "println(isvarnull(fileopen($m)) . fileexists($m));\n" +
                "try { fileload($m); } catch (Exception $e) { println($e->getMessage()); }\n" +
                "try { filecopy($m, file('x')); } catch (Exception $e) { println($e->getMessage()); }\n" +
                "try { dirgetfiles(file('missing')); } catch (Exception $e) { println($e->getMessage()); }\n" +
                "filesize($m, 1, 2);\n");
            Assert.Equal("truefalse\nfileload() expects a file ref\nfilecopy() expects a src file ref\n" +
                "dirgetfiles() expects a directory ref\nException (FunctionWrongParamCount):\n" +
                "filesize() requires 1 or 2 params\n", output);
        }
    }
}
