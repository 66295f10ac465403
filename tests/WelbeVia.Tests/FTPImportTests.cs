/*
 * Runs FTPImport against a real FTP server. One pyftpdlib process is started per test class on a
 * free loopback port, serving a temporary folder; afterwards it is stopped and the folder deleted.
 * The tests write files under Root, which the server shows as its top folder. They then check
 * listing, byte-for-byte download, the null result for a missing folder, the exception for a bad
 * login and the false result for a missing file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace WelbeVia.Tests
{
    /// <summary>
    /// A pyftpdlib server on 127.0.0.1 (Debian package python3-pyftpdlib, which .ci/run installs)
    /// on a free port, serving a temporary folder.
    /// </summary>
    public sealed class FtpServerFixture : IDisposable
    {
        public string Root { get; }
        public string Address { get; }
        private Process _server;

        public FtpServerFixture()
        {
            Root = Directory.CreateTempSubdirectory("welbevia-ftp").FullName;
            // Port 0 lets the system choose a free port. The listener is stopped at once so that
            // the server can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = "127.0.0.1:" + port;

            // The user and password given here are the ones the tests log in with, and -d makes
            // Root the server's top folder.
            ProcessStartInfo psi = new ProcessStartInfo("/usr/bin/python3",
                "-m pyftpdlib -i 127.0.0.1 -p " + port + " -d \"" + Root + "\" -u tester -P secret")
            {
                RedirectStandardError = true,
                RedirectStandardOutput = true
            };
            _server = Process.Start(psi);
            // Reading both redirected outputs asynchronously keeps their pipes drained, so the
            // server cannot block on a full pipe.
            _server.BeginErrorReadLine();
            _server.BeginOutputReadLine();
            // Makes up to 100 connection attempts 100 ms apart, about 10 s in all. The first
            // accepted connection ends the constructor, and a server that has exited fails the
            // test at once.
            for (int i = 0; i < 100; i++)
            {
                Assert.False(_server.HasExited, "the FTP server did not start: install python3-pyftpdlib (.ci/run does)");
                try
                {
                    using (TcpClient client = new TcpClient("127.0.0.1", port))
                    {
                        return;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new TimeoutException("the FTP server did not answer on " + Address);
        }

        public void Dispose()
        {
            if (!_server.HasExited)
            {
                _server.Kill();
                _server.WaitForExit();
            }
            Directory.Delete(Root, true);
        }
    }

    public class FTPImportTests : IClassFixture<FtpServerFixture>
    {
        private readonly FtpServerFixture _ftp;

        public FTPImportTests(FtpServerFixture ftp)
        {
            _ftp = ftp;
        }

        [Fact]
        public void ListsTheFolderAndDownloadsAFileAsTheImportAsksForIt()
        {
            string folder = Path.Combine(_ftp.Root, "Images", "Others");
            Directory.CreateDirectory(folder);
            // Seeded random content makes the file repeatable and lets the byte comparison below
            // catch any lost or changed part.
            byte[] image = new byte[70000];
            new Random(1).NextBytes(image);
            File.WriteAllBytes(Path.Combine(folder, "IR_0001.jpg"), image);
            File.WriteAllBytes(Path.Combine(folder, "IR_0002.jpg"), new byte[] { 1, 2, 3 });
            string local = Directory.CreateTempSubdirectory("welbevia-local").FullName;

            FTPImport ftp = new FTPImport(_ftp.Address, "tester", "secret");
            string[] files = ftp.GetFileList("Images/Others");
            // Sorted so that the check does not depend on the order in which the server lists
            // names.
            Array.Sort(files);
            Assert.Equal(new[] { "IR_0001.jpg", "IR_0002.jpg" }, files);

            // importControl joins the folder and the name with a backslash.
            string localFile;
            Assert.True(ftp.Download(local, "Images/Others" + "\\" + "IR_0001.jpg", out localFile));
            // Only the file name is kept locally; the remote folders are not recreated under
            // local.
            Assert.Equal(Path.Combine(local, "IR_0001.jpg"), localFile);
            Assert.Equal(image, File.ReadAllBytes(localFile));
            Directory.Delete(local, true);
        }

        [Fact]
        public void AFolderTheServerReportsMissingListsAsNullWhileOtherFailuresThrow()
        {
            // The Server tab goes on to the next category folder when one is absent.
            FTPImport ftp = new FTPImport(_ftp.Address, "tester", "secret");
            Assert.Null(ftp.GetFileList("Images/NoSuchCategory"));

            FTPImport wrongLogin = new FTPImport(_ftp.Address, "tester", "wrong");
            Assert.Throws<WebException>(() => wrongLogin.GetFileList("Images"));
        }

        [Fact]
        public void MissingFileGivesFalseWithAMessageAndLeavesNoFile()
        {
            string local = Directory.CreateTempSubdirectory("welbevia-local").FullName;
            FTPImport ftp = new FTPImport(_ftp.Address, "tester", "secret");

            string message;
            // The same out string gives the local path on success and a message on failure.
            Assert.False(ftp.Download(local, "Messages/Windows/none.jpg", out message));
            Assert.False(string.IsNullOrEmpty(message));
            Assert.Empty(Directory.GetFiles(local));
            Directory.Delete(local, true);
        }
    }
}
