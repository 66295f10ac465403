using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace WelbeVia
{
    /// <summary>
    /// A client of the ez Share Wi-Fi SD card's web page: its listing page links the image files.
    /// </summary>
    public class ezShareImport
    {
        public class FileIfo
        {
            public string FileName { get; set; }
            public string FileURL { get; set; }
        }

        private static readonly Regex _link = new Regex("<a\\s[^>]*href\\s*=\\s*[\"']?([^\"'\\s>]+)[^>]*>(.*?)</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex _tag = new Regex("<[^>]*>");

        /// <summary>
        /// The card's listing page: the camera keeps its pictures in DCIM\PICTURE, where the USB
        /// disk search also reads them.
        /// </summary>
        private string _cardAddress;
        private HttpClient _client = new HttpClient() { Timeout = TimeSpan.FromSeconds(10) };

        public ezShareImport(string cardAddress = "http://192.168.4.1/dir?dir=A:%5CDCIM%5CPICTURE")
        {
            _cardAddress = cardAddress;
        }

        public bool JudgeDeviceOnLine()
        {
            try
            {
                using (HttpResponseMessage response = _client.GetAsync(_cardAddress).GetAwaiter().GetResult())
                {
                    return response.IsSuccessStatusCode;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The .jpg files the listing page links, null when the card does not answer.
        /// </summary>
        public List<FileIfo> GetFiles()
        {
            string page;
            try
            {
                page = _client.GetStringAsync(_cardAddress).GetAwaiter().GetResult();
            }
            catch (Exception)
            {
                return null;
            }
            List<FileIfo> files = new List<FileIfo>();
            Uri baseUri = new Uri(_cardAddress);
            foreach (Match m in _link.Matches(page))
            {
                string name = WebUtility.HtmlDecode(_tag.Replace(m.Groups[2].Value, "")).Trim();
                if (name.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase))
                {
                    FileIfo file = new FileIfo();
                    file.FileName = name;
                    file.FileURL = new Uri(baseUri, WebUtility.HtmlDecode(m.Groups[1].Value)).AbsoluteUri;
                    files.Add(file);
                }
            }
            return files;
        }

        /// <summary>
        /// The file's bytes, null when it cannot be read.
        /// </summary>
        public byte[] DownloadFile(string url)
        {
            try
            {
                return _client.GetByteArrayAsync(url).GetAwaiter().GetResult();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
