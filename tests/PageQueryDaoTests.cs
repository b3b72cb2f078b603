/*
 * xUnit tests of PageQueryDao against the real database file. xUnit builds a new instance per
 * test, so the constructor empties the table before each one. Tests in one class run one after
 * another, so no test clears another's data mid-run. Save stamps each record some minutes after
 * Start, so a larger minute means a newer record.
 */
using System;
using Common;
using Xunit;

public class PageQueryDaoTests
{
    private static readonly DateTime Start = new DateTime(2026, 1, 1);

    public PageQueryDaoTests()
    {
        PageQueryDao.deleteAll();
    }

    private static int Save(string url, int minute)
    {
        return PageQueryDao.insertinfo(new Product { Name = "t" + minute, Url = url, InTime = Start.AddMinutes(minute) });
    }

    [Fact]
    public void InsertReturnsIdAndSkipsOnlyARepeatOfTheNewest()
    {
        int first = Save("http://a/", 1);
        Assert.True(first > 0);
        Assert.Equal(first + 1, Save("http://b/", 2));
        // Repeating the newest URL is skipped with 0, yet the older URL a/ is accepted again and
        // takes the next ID, first + 2, so a skipped insert uses no ID.
        Assert.Equal(0, Save("http://b/", 3));
        Assert.Equal(first + 2, Save("http://a/", 4));
        Assert.Equal(3, PageQueryDao.getProducts(0).ValueList.Count);
    }

    [Fact]
    public void GetProductsPagesNewestFirstAndClampsThePage()
    {
        // Minutes 0 to 100 give 101 records: page 0 holds x/100 down to x/1, newest first, and
        // page 1 holds only x/0.
        for (int i = 0; i < 101; i++)
            Save("http://x/" + i, i);
        Page page = PageQueryDao.getProducts(0);
        Assert.Equal(2, page.TotalPage);
        Assert.Equal(100, page.ValueList.Count);
        Assert.Equal("http://x/100", page.ValueList[0].Url);
        Assert.Equal("http://x/1", page.ValueList[99].Url);
        // Page 7 is past the last page, so the index is brought back to 1.
        page = PageQueryDao.getProducts(7);
        Assert.Equal(1, page.CurPageIndex);
        Assert.Equal("http://x/0", Assert.Single(page.ValueList).Url);
        page = PageQueryDao.getProducts(1, new Product());
        Assert.Equal("http://x/0", Assert.Single(page.ValueList).Url);
    }

    [Fact]
    public void DeleteAllLeavesPageZeroEmpty()
    {
        Save("http://a/", 1);
        Assert.Equal(1, PageQueryDao.deleteAll());
        Page page = PageQueryDao.getProducts(3);
        Assert.Equal(0, page.CurPageIndex);
        Assert.Empty(page.ValueList);
    }

    [Fact]
    public void UpdateRetitlesOnlyAmongTheFiveNewest()
    {
        // The same URL is saved at minute 0 and minute 6 with five links between. Only the
        // minute-6 copy, first on page 0, is renamed, while the minute-0 copy at index 6 keeps t0.
        Save("http://old/", 0);
        for (int i = 1; i <= 5; i++)
            Save("http://x/" + i, i);
        Save("http://old/", 6);
        Assert.Equal(1, PageQueryDao.updateinfo(new Product { Name = "new", Url = "http://old/" }));
        Page page = PageQueryDao.getProducts(0);
        Assert.Equal("new", page.ValueList[0].Name);
        Assert.Equal("t0", page.ValueList[6].Name);
    }

    [Fact]
    public void GetByUrlFindsTheLinkOrGivesAnEmptyProduct()
    {
        int id = Save("http://a/", 1);
        Product p = PageQueryDao.getByUrl("http://a/");
        Assert.Equal(id, p.Id);
        Assert.Equal("t1", p.Name);
        Assert.Equal(Start.AddMinutes(1), p.InTime);
        p = PageQueryDao.getByUrl("http://none/");
        Assert.Equal(0, p.Id);
        Assert.Null(p.Url);
    }

    [Fact]
    public void DeleteByIdRemovesThatLink()
    {
        int id = Save("http://a/", 1);
        Save("http://b/", 2);
        Assert.Equal(1, PageQueryDao.deleteById(id));
        Assert.Equal("http://b/", Assert.Single(PageQueryDao.getProducts(0).ValueList).Url);
    }

    [Fact]
    public void DeleteAssignKeepsTheNewest()
    {
        for (int i = 0; i < 5; i++)
            Save("http://x/" + i, i);
        // Keeping the two newest of five deletes three, leaving x/4 then x/3.
        Assert.Equal(3, PageQueryDao.deleteAssign(2));
        Page page = PageQueryDao.getProducts(0);
        Assert.Equal(new[] { "http://x/4", "http://x/3" }, page.ValueList.ConvertAll(p => p.Url));
    }
}
