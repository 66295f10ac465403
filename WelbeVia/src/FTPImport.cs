using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace WelbeVia
{
    /// <summary>
    /// A plain FTP client: the cloud and camera image import, the update check and the network
    /// messages. Paths are relative to the login folder; Uri turns a backslash into a slash.
    /// </summary>
    public class FTPImport
    {
        private string _hostAndPort;
        private string _user;
        private string _password;

        /// <summary>
        /// hostAndPort: "host" or "host:port".
        /// </summary>
        public FTPImport(string hostAndPort, string user, string password)
        {
            _hostAndPort = hostAndPort;
            _user = user;
            _password = password;
        }

        private FtpWebRequest CreateRequest(string path, string method)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri("ftp://" + _hostAndPort + "/" + path));
            request.Method = method;
            request.Credentials = new NetworkCredential(_user, _password);
            request.UseBinary = true;
            return request;
        }

        /// <summary>
        /// The names of the files in dir, or null when the server reports dir unavailable.
        /// </summary>
        public string[] GetFileList(string dir)
        {
            // The trailing slash makes the server list the folder itself, so it returns bare names.
            FtpWebRequest request = CreateRequest(dir.TrimEnd('/', '\\') + "/", WebRequestMethods.Ftp.ListDirectory);
            List<string> files = new List<string>();
            try
            {
                using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (line.Length > 0)
                        {
                            files.Add(line);
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                FtpWebResponse error = ex.Response as FtpWebResponse;
                if (error != null && error.StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable)
                {
                    return null;
                }
                throw;
            }
            return files.ToArray();
        }

        public long GetFileSize(string path)
        {
            FtpWebRequest request = CreateRequest(path, WebRequestMethods.Ftp.GetFileSize);
            using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
            {
                return response.ContentLength;
            }
        }

        /// <summary>
        /// Downloads remotePath into localDir under its own name. localFile is the local path on
        /// success, the error message on failure.
        /// </summary>
        public bool Download(string localDir, string remotePath, out string localFile)
        {
            string name = remotePath.Substring(remotePath.LastIndexOfAny(new char[] { '/', '\\' }) + 1);
            string path = Path.Combine(localDir, name);
            bool created = false;
            try
            {
                FtpWebRequest request = CreateRequest(remotePath, WebRequestMethods.Ftp.DownloadFile);
                using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                using (FileStream fs = new FileStream(path, FileMode.Create))
                {
                    created = true;
                    stream.CopyTo(fs);
                }
                localFile = path;
                return true;
            }
            catch (Exception ex)
            {
                // Leaves no part-file behind.
                if (created)
                {
                    File.Delete(path);
                }
                localFile = ex.Message;
                return false;
            }
        }
    }
}
