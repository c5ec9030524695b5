// Stand-in for LocalReport of the ReportViewer control (Microsoft.Reporting.WinForms; a renderer
// is not rebuilt): keeps the report definition, data sources and parameters it is given, and
// renders nothing. Plain C#: usable under Mono.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Microsoft.Reporting.WinForms
{
    /// <summary>
    /// Called once for each stream (page) a render writes.
    /// </summary>
    public delegate Stream CreateStreamCallback(string name, string extension, Encoding encoding, string mimeType, bool willSeek);

    public class LocalReport : IDisposable
    {
        private readonly ReportDataSourceCollection _dataSources = new ReportDataSourceCollection();
        private readonly ReportParameterInfoCollection _parameters = new ReportParameterInfoCollection();

        /// <summary>
        /// The name of the embedded resource that holds the report definition.
        /// </summary>
        public string ReportEmbeddedResource { get; set; }

        public bool EnableExternalImages { get; set; }

        /// <summary>
        /// The data the report's data sets are filled from, by data set name.
        /// </summary>
        public ReportDataSourceCollection DataSources
        {
            get { return _dataSources; }
        }

        /// <summary>
        /// Sets one parameter; a parameter of the same name set before is replaced.
        /// </summary>
        public void SetParameters(ReportParameter parameter)
        {
            SetParameters(new[] { parameter });
        }

        /// <summary>
        /// Sets each parameter; a parameter of the same name set before is replaced.
        /// </summary>
        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            foreach (var parameter in parameters)
            {
                var info = new ReportParameterInfo(parameter.Name, parameter.Values);
                var index = IndexOfParameter(parameter.Name);
                if (index < 0)
                {
                    _parameters.Add(info);
                }
                else
                {
                    _parameters[index] = info;
                }
            }
        }

        /// <summary>
        /// The parameters set on the report, in the order they were first set.
        /// </summary>
        public ReportParameterInfoCollection GetParameters()
        {
            var copy = new ReportParameterInfoCollection();
            foreach (var info in _parameters)
            {
                copy.Add(info);
            }

            return copy;
        }

        /// <summary>
        /// The page size and margins the report prints on. The stand-in does not read the report
        /// definition: it gives an A4 page (8.27in by 11.69in, the size the printing code itself
        /// falls back to) with no margins.
        /// </summary>
        public ReportPageSettings GetDefaultPageSettings()
        {
            return new ReportPageSettings();
        }

        /// <summary>
        /// Renders the report into one byte array. The stand-in draws nothing: the array is empty
        /// and there is no format, stream or warning to report.
        /// </summary>
        public byte[] Render(string format, string deviceInfo, out string mimeType, out string encoding, out string fileNameExtension, out string[] streams, out Warning[] warnings)
        {
            CheckDefinition();
            mimeType = null;
            encoding = null;
            fileNameExtension = null;
            streams = new string[0];
            warnings = new Warning[0];
            return new byte[0];
        }

        /// <summary>
        /// Renders the report page by page into the streams createStream gives. The stand-in draws
        /// nothing, so no page stream is asked for.
        /// </summary>
        public void Render(string format, string deviceInfo, CreateStreamCallback createStream, out Warning[] warnings)
        {
            CheckDefinition();
            warnings = new Warning[0];
        }

        /// <summary>
        /// The stand-in makes no sandbox application domain, so there is nothing to release.
        /// </summary>
        public void ReleaseSandboxAppDomain()
        {
        }

        /// <summary>
        /// The stand-in holds nothing that needs releasing.
        /// </summary>
        public void Dispose()
        {
        }

        private int IndexOfParameter(string name)
        {
            for (var i = 0; i < _parameters.Count; i++)
            {
                if (string.Equals(_parameters[i].Name, name, StringComparison.Ordinal))
                {
                    return i;
                }
            }

            return -1;
        }

        private void CheckDefinition()
        {
            if (string.IsNullOrEmpty(ReportEmbeddedResource))
            {
                throw new LocalProcessingException("No report definition has been given: ReportEmbeddedResource is not set.");
            }
        }
    }
}
