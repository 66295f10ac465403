// Stands in for ReportViewer's WinForms library (Microsoft.Reporting.WinForms): a renderer that is
// not rebuilt. The report is taken but not rendered: Render gives no pages and an empty result.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Text;

namespace Microsoft.Reporting.WinForms
{
    /// <summary>
    /// Imitates ReportViewer's local report, but nothing is ever rendered.
    /// </summary>
    public enum ProcessingMode
    {
        Local
    }

    public delegate Stream CreateStreamCallback(string name, string extension, Encoding encoding, string mimeType, bool willSeek);

    public class Warning
    {
    }

    public class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public string Value { get; }
    }

    public class LocalReport
    {
        public string ReportPath { get; set; }

        public List<object> DataSources { get; } = new List<object>();

        public void SetBasePermissionsForSandboxAppDomain(PermissionSet permissions)
        {
        }

        public void SetParameters(ReportParameter parameter)
        {
        }

        /// <summary>
        /// Never calls createStream, whereas ReportViewer calls it for each stream it renders.
        /// </summary>
        public void Render(string format, string deviceInfo, CreateStreamCallback createStream, out Warning[] warnings)
        {
            warnings = new Warning[0];
        }

        public byte[] Render(string format, string deviceInfo, out string mimeType, out string encoding, out string fileNameExtension,
            out string[] streams, out Warning[] warnings)
        {
            mimeType = "";
            encoding = "";
            fileNameExtension = "";
            streams = new string[0];
            warnings = new Warning[0];
            // Gives an empty array, whereas ReportViewer gives the rendered file.
            return new byte[0];
        }
    }

    public class ReportViewer : IDisposable
    {
        public ProcessingMode ProcessingMode { get; set; }

        public LocalReport LocalReport { get; } = new LocalReport();

        public void RefreshReport()
        {
        }

        public void Dispose()
        {
        }
    }
}
