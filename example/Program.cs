/*
 * Runs the link store through a fixed sequence and prints each result. It empties the table,
 * inserts three links, renames one by URL, looks up a present and an absent URL, deletes by ID and
 * trims to the newest link. It then builds a proxy from the command-line arguments, checks a URL
 * through it, and sets and clears the system proxy.
 */
using System;
using Common;
using DaiLi;

// 用法: Example <代理ip> <代理端口> <经代理检测的url>
class Program
{
    static void Print(Page page)
    {
        Console.WriteLine("page {0} of {1}:", page.CurPageIndex, page.TotalPage);
        foreach (Product p in page.ValueList)
            Console.WriteLine("  {0} {1} {2} {3}", p.Id, p.Name, p.Url, p.InTime);
    }

    static void Main(string[] args)
    {
        PageQueryDao.deleteAll();
        DateTime now = DateTime.Now;
        int first = PageQueryDao.insertinfo(new Product { Name = "first", Url = "http://a.test/1", InTime = now });
        int second = PageQueryDao.insertinfo(new Product { Name = "second", Url = "http://a.test/2", InTime = now.AddSeconds(1) });
        // Repeats the URL of the newest record, so insertinfo is expected to skip it and return 0
        // rather than an ID.
        int repeat = PageQueryDao.insertinfo(new Product { Name = "repeat", Url = "http://a.test/2", InTime = now.AddSeconds(2) });
        Console.WriteLine("insertinfo: {0}, {1}, {2}", first, second, repeat);
        Print(PageQueryDao.getProducts(0));
        Console.WriteLine("updateinfo: {0}", PageQueryDao.updateinfo(new Product { Name = "renamed", Url = "http://a.test/2" }));
        Product found = PageQueryDao.getByUrl("http://a.test/2");
        Console.WriteLine("getByUrl: {0} {1}", found.Id, found.Name);
        Console.WriteLine("getByUrl (absent): {0}", PageQueryDao.getByUrl("http://a.test/none").Id);
        Console.WriteLine("deleteById: {0}", PageQueryDao.deleteById(first));
        PageQueryDao.insertinfo(new Product { Name = "third", Url = "http://a.test/3", InTime = now.AddSeconds(3) });
        // At this point second (renamed) and third remain; keeping one deletes the older, so 1 is
        // printed and only third is left.
        Console.WriteLine("deleteAssign(1): {0}", PageQueryDao.deleteAssign(1));
        Print(PageQueryDao.getProducts(0));

        // args needs at least three entries, and the database steps above run before args is read.
        Proxy proxy = new Proxy { IP = args[0], Port = int.Parse(args[1]) };
        proxy.Address = proxy.GetProxyConfig(false);
        Console.WriteLine("proxy {0}: {1} {2}", proxy.ID, proxy, proxy.GetProxyConfig(true));
        double speed;
        Console.WriteLine("CheckProxyIP: {0}, {1:0.##}ms", Proxy.CheckProxyIP(args[2], proxy, 5000, out speed), speed);
        Console.WriteLine("SetProxy: {0}", Proxy.SetProxy(proxy.GetProxyConfig(false), "<local>"));
        Console.WriteLine("UnsetProxy: {0}", Proxy.UnsetProxy());
    }
}
