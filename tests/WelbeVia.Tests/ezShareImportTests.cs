/*
 * Runs ezShareImport against a local HttpListener that imitates a card's web page. One test serves
 * a listing and downloads, then checks which links become files and that each download returns the
 * served bytes. The other test uses a port with nothing listening and expects every call to report
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace WelbeVia.Tests
{
    public class ezShareImportTests
    {
        /// <summary>
        /// Port 0 makes the system pick an unused port, and the probe is stopped at once so the
        /// port is free for the listener, or left unanswered.
        /// </summary>
        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public void ListsTheCardsImagesAndDownloadsThem()
        {
            int port = FreePort();
            string root = "http://127.0.0.1:" + port + "/";
            Dictionary<string, byte[]> files = new Dictionary<string, byte[]>()
            {
                { "IR_0001.JPG", new byte[] { 0xFF, 0xD8, 1, 2 } },
                { "IR_0002.jpg", new byte[] { 0xFF, 0xD8, 3 } }
            };
            // A folder link and a text file besides the two images.
            string page = "<html><body><pre>\n"
                + "<a href=\"/dir?dir=A:%5C\">..</a>\n"
                + "<a href=\"" + root + "download?file=IR_0001.JPG\"> IR_0001.JPG</a>\n"
                + "<A HREF='/download?file=IR_0002.jpg'>IR_0002.jpg</A>\n"
                + "<a href=\"/download?file=NOTES.TXT\">NOTES.TXT</a>\n"
                + "</pre></body></html>";

            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add(root);
                listener.Start();
                // The loop runs in the background so the test thread can make requests, and
                // GetContext throws once the using block stops the listener, which ends it.
                Task.Run(() =>
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext context;
                        try
                        {
                            context = listener.GetContext();
                        }
                        catch (Exception)
                        {
                            return;
                        }
                        byte[] body;
                        string file = context.Request.QueryString["file"];
                        // /download returns the bytes named by the file query value, and any other
                        // path, including the directory URL, gets the listing page.
                        if (context.Request.Url.AbsolutePath == "/download")
                        {
                            body = files[file];
                        }
                        else
                        {
                            body = Encoding.UTF8.GetBytes(page);
                        }
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                });

                ezShareImport card = new ezShareImport(root + "dir?dir=A:%5CDCIM");
                Assert.True(card.JudgeDeviceOnLine());
                List<ezShareImport.FileIfo> list = card.GetFiles();
                // Of the four links only the two images are expected, in page order, whichever
                // quotes or letter case the tag uses.
                Assert.Equal(new[] { "IR_0001.JPG", "IR_0002.jpg" }, list.ConvertAll(f => f.FileName));
                // This link is root-relative in the page, so the URL is expected to be resolved
                // against the card's host.
                Assert.Equal(root + "download?file=IR_0002.jpg", list[1].FileURL);
                for (int i = 0; i < list.Count; i++)
                {
                    Assert.Equal(files[list[i].FileName], card.DownloadFile(list[i].FileURL));
                }
            }
        }

        [Fact]
        public void CardThatDoesNotAnswerIsOffline()
        {
            // The connection is refused, so the check gives false and the list and the download
            // give null.
            ezShareImport card = new ezShareImport("http://127.0.0.1:" + FreePort() + "/dir?dir=A:%5CDCIM");
            Assert.False(card.JudgeDeviceOnLine());
            Assert.Null(card.GetFiles());
            Assert.Null(card.DownloadFile("http://127.0.0.1:" + FreePort() + "/download?file=IR_0001.JPG"));
        }
    }
}
