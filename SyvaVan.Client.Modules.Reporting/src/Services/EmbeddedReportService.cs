using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Services;

namespace SyvaVan.Client.Modules.Reporting.Services
{
    [Export(typeof(IEmbeddedReportService))]
    public sealed class EmbeddedReportService : IEmbeddedReportService
    {
        /// <summary>
        /// Only resources whose names end in this extension, in any letter case, are registered.
        /// </summary>
        private const string FileExtension = "rdlc";
        SortedDictionary<string, string> _sortedFiles;
        #region Construct
        public EmbeddedReportService()
        {
            _sortedFiles = new SortedDictionary<string, string>();
            var ass = Assembly.GetExecutingAssembly();
            var assName = ass.GetName();
            //Collecting the Embedded report file list
            var embeddedRdlcFiles = ass.GetManifestResourceNames();
            for (int i = 0; i < embeddedRdlcFiles.Length; i++)
            {
                //Case insensitive match of the file extension (RDLC or rdlc)
                if (embeddedRdlcFiles[i].ToUpper().EndsWith(FileExtension.ToUpper()))
                {
                    var splits =
                        new List<string>(
                            embeddedRdlcFiles[i].Replace(assName.Name, "").Split(new[] { '.' },
                                                                          StringSplitOptions.RemoveEmptyEntries));
                    // Names with no dot after the assembly name are skipped.
                    if (splits.Count > 1)
                    {
                        // The extension is dropped and all but the last segment, so the key is the
                        // part before ".rdlc". For example "Folder.Daily.Usage.rdlc" gives
                        // "Usage".
                        splits.RemoveAt(splits.Count - 1);
                        while (splits.Count > 1)
                        {
                            splits.RemoveAt(0);
                        }
                        //Now the key is the Title of the report, and the value is the embedded path (relative path) which could be used by the ReportViewer.Report its LoadFromResource method.
                        var key = String.Join(".", splits);
                        // Add throws on a duplicate key, so two reports with the same final name
                        // in different folders stop construction.
                        _sortedFiles.Add(key, embeddedRdlcFiles[i]);
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// This method should fetch the relative path of the embedded report file.
        /// </summary>
        /// <param name="reportName">This should be a Friendly name: the part of the resource name directly before the ".rdlc" extension.</param>
        /// <returns>Returns the path to the embedded report file, or an empty string when no such report is embedded.</returns>
        public string GetReportPath(string reportName)
        {
            // Keys match case-sensitively; an unknown name returns an empty string, not null.
            if (_sortedFiles.ContainsKey(reportName))
                return _sortedFiles[reportName];

            return string.Empty;
        }

 
    }
}
