/*
 * Holds the data for one report entry: the source file path, creation date and time, measurement
 * values kept as strings, a comment, an audio path, analyser name/value pairs, and infrared and
 * visible images with their paths. The two file-name properties are worked out from filePath on
 * every read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PrivoRo
{
    public class WordReportDataTempalte
    {
        public string filePath { get; set; }
                
        public String FileName
        {
            get
            {
                FileInfo fi = new FileInfo(filePath);
                // Keeps only the text before the first dot, so "scan.2.jpg" gives "scan", not
                // "scan.2".
                return fi.Name.Split('.')[0];
            }
        }

        public String FileNameWithExtension
        {
            get
            {
                FileInfo fi = new FileInfo(filePath);
                return fi.Name;
            }
        }

        public string createDate { get; set; }
        public string createTime { get; set; }

        public string emiss { get; set; }
        public string humidity { get; set; }
        public string distance { get; set; }
        public string environmentT { get; set; }

        public string maxT { get; set; }
        public string minT { get; set; }

        public string comment { get; set; }

        public string audioFilePath { get; set; }

        public List<KeyValuePair<string, string>> Analysers { get; set; }

        public ImageBrush irImage { get; set; }

        public string irImagePath { get; set; }

        public ImageBrush vlImage { get; set; }

        public string vlImagePath { get; set; }

        /// <summary>
        /// Sets nothing, so Analysers, both images and every string stay null until a caller
        /// assigns them.
        /// </summary>
        public WordReportDataTempalte( ){
           
        }
    }
}
