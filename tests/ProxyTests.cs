/*
 * Tests Proxy's numbering and text forms, CheckProxyIP against a local TCP listener posing as an
 * HTTP proxy and against a closed port, and the settings file that SetProxy and UnsetProxy write.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using DaiLi;
using Xunit;

public class ProxyTests
{
    [Fact]
    public void ProxyIsNumberedAndDescribed()
    {
        Proxy proxy = new Proxy { IP = "10.1.2.3", Port = 8080, Address = "addr", Speed = 12.346 };
        // Each new Proxy gets an ID one above the one before it, and ToString rounds Speed 12.346
        // to two decimals.
        Assert.Equal(proxy.ID + 1, new Proxy().ID);
        Assert.Equal("[12.35ms]addr", proxy.ToString());
        Assert.Equal("http://10.1.2.3:8080", proxy.GetProxyConfig(true));
        Assert.Equal("10.1.2.3:8080", proxy.GetProxyConfig(false));
    }

    [Fact]
    public async Task CheckProxyIPAsksThroughTheProxy()
    {
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Task<string> served = Task.Run(() =>
        {
            using (TcpClient client = listener.AcceptTcpClient())
            using (StreamReader reader = new StreamReader(client.GetStream()))
            {
                // A request sent to a proxy names the full URL in its request line, which the last
                // assertion compares.
                string requestLine = reader.ReadLine();
                while (reader.ReadLine() != "") { }
                // Content-Length 0 and Connection: close let the client finish reading the reply
                // at once.
                byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                client.GetStream().Write(answer, 0, answer.Length);
                return requestLine;
            }
        });
        Proxy proxy = new Proxy { IP = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port };
        double speed;
        Assert.True(Proxy.CheckProxyIP("http://links.test/page", proxy, 5000, out speed));
        Assert.True(speed > 0);
        Assert.Equal("GET http://links.test/page HTTP/1.1", await served);
        listener.Stop();
    }

    [Fact]
    public void CheckProxyIPFailsWhereNothingListens()
    {
        // Starting and then stopping the listener yields a loopback port where nothing listens, so
        // the check fails and speed is 0.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Proxy proxy = new Proxy { IP = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port };
        listener.Stop();
        double speed;
        Assert.False(Proxy.CheckProxyIP("http://links.test/", proxy, 5000, out speed));
        Assert.Equal(0, speed);
    }

    [Fact]
    public void SetProxyAndUnsetProxyWriteTheLanSettings()
    {
        Assert.True(Proxy.SetProxy("127.0.0.1:8888"));
        Assert.Equal("flags=3\nproxy_server=127.0.0.1:8888\n", File.ReadAllText("internet-settings.txt"));
        // Each call rewrites the whole file; the bypass line appears only when a bypass list is
        // given, and UnsetProxy leaves just the flags.
        Assert.True(Proxy.SetProxy("127.0.0.1:8888", "<local>"));
        Assert.Equal("flags=3\nproxy_server=127.0.0.1:8888\nproxy_bypass=<local>\n", File.ReadAllText("internet-settings.txt"));
        Assert.True(Proxy.UnsetProxy());
        Assert.Equal("flags=1\n", File.ReadAllText("internet-settings.txt"));
    }
}
