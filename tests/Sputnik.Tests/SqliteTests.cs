using Xunit;

namespace Sputnik.Tests
{
    /// <summary>SQLite functions, on System.Data.SQLite over the system's libsqlite3.</summary>
    public class SqliteTests
    {
        [Fact]
        public void CreatesInsertsUpdatesAndSelects()
        {
            var output = SpkRun.Script(
                "$db = sqlite('./');\n" +
                "println(sqlitedatabasecreate($db, 't') . sqlitedatabaseswitch($db, 't') . sqlitetablecreate($db, 'p', 'name TEXT, age INTEGER'));\n" +
                "println(sqliteinsert($db, 'p', 'bob', 42) . sqliteinsert($db, 'p', 'amy', 7) . sqliteupdate($db, 'p', 'age = age + 1', \"where name = 'amy'\"));\n" +
                "$r = sqliteselect($db, 'p', 'order by age');\n" +
                "while ($r->Read()) println($r->GetString(0) . '=' . $r->GetInt64(1));\n" +
                "$r->Close();\n" +
                "println(sqlitetablecolumns($db, 'p')[1] . ' ' . sqlitetableexists($db, 'p') . sqlitetableexists($db, 'q'));\n");
            Assert.Equal("truetrue0\n111\namy=8\nbob=42\nage truefalse\n", output);
        }

        [Fact]
        public void ReportsMissingDatabaseBadSqlAndDeletes()
        {
            var output = SpkRun.Script(
                "$db = sqlite('./');\n" +
                // -2: no database selected; -3: the statement failed.
                "println(sqlitetablecreate($db, 'p', 'a TEXT') . ' ' . sqlitedatabaseswitch($db, 'none'));\n" +
                "sqlitedatabasecreate($db, 't'); sqlitedatabaseswitch($db, 't');\n" +
                "println(sqlitequery($db, 'not sql') . ' ' . sqlitedatabasedelete($db, 't') . sqlitedatabaseexists($db, 't') . fileexists(file('t.db')));\n" +
                "println(sqlitetablecreate($db, 'p', 'a TEXT'));\n" +
                "try { sqlitequery('x', 'y'); } catch (Exception $e) { println($e->getMessage()); }\n");
            Assert.Equal("-2 false\n-3 truefalsefalse\n-2\nsqlitequery() expects a SqLite ref\n", output);
        }
    }
}
