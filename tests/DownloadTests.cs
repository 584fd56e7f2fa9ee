using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Common.Tests
{
    /// <summary>
    /// Serves a few fixed pages on 127.0.0.1 while a test runs.
    /// </summary>
    sealed class LoopbackServer : IDisposable
    {
        /// <summary>
        /// Listens on the single prefix Url; Dispose closes it, which ends the Serve loop.
        /// </summary>
        readonly HttpListener m_listener = new HttpListener();

        public LoopbackServer()
        {
            Url = "http://127.0.0.1:" + FreePort() + "/";
            m_listener.Prefixes.Add(Url);
            m_listener.Start();
            // A background thread, so a GetContext still blocked after the test ends does not keep
            // the process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url { get; private set; }

        /// <summary>
        /// Binds port 0 so the system picks an unused loopback port, then reads the port and
        /// releases it. The tests also use such a port, with nothing listening on it, as an address
        /// that refuses connections.
        /// </summary>
        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        void Serve()
        {
            try
            {
                // Serves one request at a time. Closing the listener makes GetContext throw, and
                // the empty catch swallows that to end the thread.
                while (m_listener.IsListening)
                {
                    HttpListenerContext context = m_listener.GetContext();
                    string path = context.Request.Url.AbsolutePath;
                    // The body depends on the path: /big is 30000 'a' bytes, /sim is the marked
                    // text, /txt is a padded hello, and any other path, /chunked and /small
                    // included, gives "small".
                    byte[] body = Encoding.UTF8.GetBytes(path == "/big" ? new string('a', 30000) : path == "/sim" ? "sydalin◎one|two" : path == "/txt" ? "  hello  " : "small");
                    // "/chunked" is sent without a length.
                    if (path == "/chunked") context.Response.SendChunked = true;
                    else context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            m_listener.Close();
        }
    }

    public class DownloadTests
    {
        [Fact]
        public void DownloadsWithAProgressBarAndKeepsAFreshCopy()
        {
            // isRemote is static, so the value set here carries into later tests until it is
            // reset.
            FileSystemOperation.isRemote = -1;
            using (TempDir dir = new TempDir())
            using (LoopbackServer server = new LoopbackServer())
            {
                FileSystemOperation fso = new FileSystemOperation();
                ProgressBar bar = new ProgressBar();
                // The 30000-byte download leaves the bar with both Maximum and Value at 30000, and
                // the URL is logged.
                Assert.Equal(1, fso.DownloadFile(server.Url + "big", dir.File("big.txt"), bar));
                Assert.Equal(30000, new FileInfo(dir.File("big.txt")).Length);
                Assert.Equal(30000, bar.Maximum);
                Assert.Equal(30000, bar.Value);
                Assert.Contains(server.Url + "big", File.ReadAllText(dir.File("downfile.log")));
                // With no length from the server, the bar is left as it is.
                Assert.Equal(1, fso.DownloadFile(server.Url + "chunked", dir.File("chunked.txt"), new ProgressBar()));
                Assert.Equal("small", File.ReadAllText(dir.File("chunked.txt")));
                // A copy of over 20480 bytes, written within 12000 seconds, is kept as it is.
                Assert.Equal(1, fso.DownloadFile(server.Url + "small", dir.File("big.txt"), null));
                Assert.Equal(30000, new FileInfo(dir.File("big.txt")).Length);
                // Backdating the copy by 4 hours (14400 seconds) passes the 12000-second limit, so
                // the next call replaces it with the 5-byte "small".
                File.SetLastWriteTime(dir.File("big.txt"), DateTime.Now.AddHours(-4));
                Assert.Equal(1, fso.DownloadFile(server.Url + "small", dir.File("big.txt"), null));
                Assert.Equal("small", File.ReadAllText(dir.File("big.txt")));
                // A small copy is fetched again every time.
                Assert.Equal(1, fso.DownloadFile(server.Url + "txt", dir.File("big.txt"), null));
                // DownloadFile keeps the body's spaces, unlike GetTxtFromUri, which returns
                // "hello" for the same page.
                Assert.Equal("  hello  ", File.ReadAllText(dir.File("big.txt")));

                string closed = "http://127.0.0.1:" + LoopbackServer.FreePort() + "/big";
                // The refused connection makes DownloadFile return 0, and the URL still reaches
                // downfile.log.
                Assert.Equal(0, fso.DownloadFile(closed, dir.File("none.txt"), null));
                Assert.Contains(closed, File.ReadAllText(dir.File("downfile.log")));
                // With isRemote at 0, DownloadFile returns 0 without creating the target file.
                FileSystemOperation.isRemote = 0;
                Assert.Equal(0, fso.DownloadFile(server.Url + "big", dir.File("off.txt"), null));
                Assert.False(File.Exists(dir.File("off.txt")));
                FileSystemOperation.isRemote = -1;
            }
        }

        [Fact]
        public void ReadsTextAndCopiesMarkedDataFromAnUri()
        {
            FileSystemOperation.isRemote = -1;
            using (TempDir dir = new TempDir())
            using (LoopbackServer server = new LoopbackServer())
            {
                // The finally block restores isRemote, because the failed read below sets it to 0.
                try
                {
                    // GetTxtFromUri returns the /txt body trimmed: "  hello  " comes back as
                    // "hello".
                    Assert.Equal("hello", FileSystemOperation.GetTxtFromUri(server.Url + "txt"));
                    // Only data that starts with the sydalin marker is written, one line a part.
                    FileSystemOperation.CopyFileFromUri(server.Url + "sim", dir.File("sim.txt"), "utf-8");
                    // The ◎ and the | in "sydalin◎one|two" each become a CRLF line break in the
                    // written file.
                    Assert.Equal("sydalin\r\none\r\ntwo", File.ReadAllText(dir.File("sim.txt")));
                    FileSystemOperation.CopyFileFromUri(server.Url + "txt", dir.File("txt.txt"), "utf-8");
                    Assert.False(File.Exists(dir.File("txt.txt")));
                    // A failed read turns remote access off for every later call.
                    string closed = "http://127.0.0.1:" + LoopbackServer.FreePort() + "/txt";
                    // The failed read returns something other than "NoData" and sets isRemote to
                    // 0. After that, GetTxtFromUri on a working URL gives "NoData", and
                    // CopyFileFromUri writes nothing.
                    Assert.NotEqual("NoData", FileSystemOperation.GetTxtFromUri(closed));
                    Assert.Equal(0, FileSystemOperation.isRemote);
                    Assert.Equal("NoData", FileSystemOperation.GetTxtFromUri(server.Url + "txt"));
                    FileSystemOperation.CopyFileFromUri(server.Url + "sim", dir.File("off.txt"), "utf-8");
                    Assert.False(File.Exists(dir.File("off.txt")));
                }
                finally
                {
                    FileSystemOperation.isRemote = -1;
                }
            }
        }
    }
}
