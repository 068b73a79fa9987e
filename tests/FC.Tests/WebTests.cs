using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using FlyClock;
using Xunit;

public class WebTests
{
    // 指向本机一个空闲端口
    private static string PointAtFreePort()
    {
        // Port 0 lets the system pick a free port; stopping the probe frees it for the listener.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string url = "http://127.0.0.1:" + port;
        // The indexer changes only the value in memory, which is enough to send later requests to
        // this address.
        FC.Properties.Settings.Default["FCAvailableURL"] = url;
        return url;
    }

    // 应答一次请求，返回请求的路径和内容
    private static Task<string> ServeOnce(string url, string reply)
    {
        HttpListener listener = new HttpListener();
        // HttpListener needs each prefix to end with a slash.
        listener.Prefixes.Add(url + "/");
        // Start runs before Task.Run, so the listener is already accepting when the request is
        // sent.
        listener.Start();
        return Task.Run(() =>
        {
            HttpListenerContext ctx = listener.GetContext();
            // The path and body are returned together so a test can check both the endpoint and
            // the form fields.
            string request = ctx.Request.Url.AbsolutePath + "\n" + new StreamReader(ctx.Request.InputStream).ReadToEnd();
            byte[] body = Encoding.UTF8.GetBytes(reply);
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
            // Only one request is answered; the listener stops after replying.
            listener.Stop();
            return request;
        });
    }

    [Fact]
    public async Task uploadFile_posts_file_name_and_type_and_returns_the_reply()
    {
        Task<string> served = ServeOnce(PointAtFreePort(), "OK1.2");
        string file = Path.GetTempFileName();
        File.WriteAllText(file, "report body");

        Assert.Equal("OK1.2", HttpUpload.uploadFile(file, "FC", 2));

        string request = await served;
        Assert.StartsWith("/upload.php\n", request);
        Assert.Contains("report body", request);
        // The pattern accepts the field name with or without quotes, since multipart headers may
        // use either form.
        Assert.Matches("name=\"?softName\"?\r\n\r\nFC\r\n", request);
        Assert.Matches("name=\"?type\"?\r\n\r\n2\r\n", request);
    }

    [Fact]
    public void uploadFile_returns_the_error_text_when_nothing_answers()
    {
        // Nothing listens on this port, so the connection fails and uploadFile returns the error
        // text.
        PointAtFreePort();
        string file = Path.GetTempFileName();

        string reply = HttpUpload.uploadFile(file, "FC", 0);

        Assert.False(string.IsNullOrEmpty(reply));
        Assert.False(reply.StartsWith("OK"));
    }

    [Fact]
    public async Task CheckNewVersion_reads_the_feed_and_is_false_when_nothing_answers()
    {
        // The first Soft entry has another name, so the check must pick the entry named flyclock.
        Task<string> served = ServeOnce(PointAtFreePort(),
            "<Update><Soft Name=\"Other\"><VersonP>9.9</VersonP></Soft>" +
            "<Soft Name=\"flyclock\"><VersonP>3.1.0</VersonP><VersonA>3.1.0.7</VersonA>" +
            "<DownLoadURL>http://127.0.0.1/fc.zip</DownLoadURL><UpDate>2026-12-01</UpDate></Soft></Update>");
        NewVersion check = new NewVersion();

        Assert.True(check.CheckNewVersion());
        Assert.StartsWith("/update.php\n", await served);
        Assert.Equal("3.1.0", check.newVersonP);
        Assert.Equal("3.1.0.7", check.newVersonA);
        Assert.Equal("http://127.0.0.1/fc.zip", check.downloadURL);
        Assert.Equal("2026-12-01", check.UpDate);

        // A new free port with no listener makes the check return false instead of throwing.
        PointAtFreePort();
        Assert.False(new NewVersion().CheckNewVersion());
    }
}
