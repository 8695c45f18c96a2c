/*
 * Calls the data helpers directly: DBHelper's upsert, delete and query calls on the local
 * databases after App.Start has set up a fresh data folder, and two of JsonHelper's text
 * functions, which need no app.
 */
using Xunit;

/// <summary>DBHelper on the local databases' working copies, and JsonHelper's text rules.</summary>
public class DataTests
{
    [Fact]
    public void ModifyUserTableUpsertsAndCleanUserTableDeletesByIdOnTheDatabaseFile()
    {
        App.Start();
        DBHelper.ModifyUserTable(30, "a");
        DBHelper.ModifyUserTable(30, "b");
        // Writing id 30 twice leaves one row, holding the second value.
        Assert.Single(DBHelper.DynamicQueryAll<User>("select * from user where id = 30"));
        Assert.Equal("b", DBHelper.DynamicQuery<User>(30).Status);

        DBHelper.CleanUserTable(30);
        // Deleting an id that has no row, 31, must not throw.
        DBHelper.CleanUserTable(31);
        Assert.Null(DBHelper.DynamicQuery<User>(30));
    }

    [Fact]
    public void DeleteOfAMissingRowOnlyLogsAndABadQueryGivesNull()
    {
        App.Start();
        string printed = App.Printed(() => DBHelper.Delete<User>(99));
        Assert.Contains("not found obj", printed);
        Assert.Null(DBHelper.StaticQueryAll<SimplifiedChinese>("select * from nosuchtable"));
        Assert.Equal("Visitor", DBHelper.StaticQuery<SimplifiedChinese>("select * from simplifiedchinese where id = '1105'").EN);
    }

    [Fact]
    public void Unicode2StringUnescapesDecodesEntitiesThenStripsTags()
    {
        Assert.Equal("汉字 é", JsonHelper.Unicode2String("\\u6c49&lt;p&gt;字 &amp;eacute;&lt;/p&gt;&lt;b&gt;&lt;/b&gt;"));
    }

    [Fact]
    public void CalculateRowCountsLinesAndWrappedRows()
    {
        Assert.Equal(2, JsonHelper.CalculateRow("a\\nb"));
        // 45 x's at 20 per row take 3 rows (20, 20, 5) and the 10 y's after the line break take 1,
        // so 4.
        Assert.Equal(4, JsonHelper.CalculateRow(new string('x', 45) + "\n" + new string('y', 10), 20));
    }
}
