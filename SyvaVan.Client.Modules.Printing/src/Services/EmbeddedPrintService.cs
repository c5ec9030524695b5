/*
 * Indexes the rdlc report definitions embedded in this assembly by short report name at
 * construction, then answers lookups from that index.
 */
namespace SyvaVan.Client.Modules.Printing.Services
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Reflection;
    using SyvaVan.Client.Infrastructure.Services;

    [Export(typeof(IEmbeddedPrintService))]
    public sealed class EmbeddedPrintService : IEmbeddedPrintService, IEmbeddedPrintingService
    {
        private const string FileExtension = "rdlc";
        private SortedDictionary<string, string> _sortedFiles;

        /// <summary>
        /// Scans resources ending in rdlc, ignoring case. For "Asm.Reports.PickList.rdlc" in
        /// assembly "Asm", removing the assembly name and splitting on dots gives Reports,
        /// PickList, rdlc; the extension and leading segments are dropped, leaving the key
        /// PickList. Two resources sharing that last name make Add throw, failing construction.
        /// </summary>
        public EmbeddedPrintService()
        {
            _sortedFiles = new SortedDictionary<string, string>();

            Assembly assembly = Assembly.GetExecutingAssembly();
            AssemblyName assemblyName = assembly.GetName();
            var resourceNames = assembly.GetManifestResourceNames();

            for (int i = 0; i < resourceNames.Length; i++)
            {
                if (resourceNames[i].ToUpper().EndsWith(EmbeddedPrintService.FileExtension.ToUpper()))
                {
                    IList<string> typeResources = new List<string>(resourceNames[i].Replace(assemblyName.Name, "").Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries));

                    if (typeResources.Count > 1)
                    {
                        typeResources.RemoveAt(typeResources.Count - 1);
                        while (typeResources.Count > 1)
                            typeResources.RemoveAt(0);

                        var reportName = string.Join(".", typeResources);
                        _sortedFiles.Add(reportName, resourceNames[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Lookup is case-sensitive; an unknown name gives an empty string rather than null.
        /// </summary>
        public string GetReportPath(string reportName)
        {
            if (_sortedFiles.ContainsKey(reportName))
                return _sortedFiles[reportName];

            return string.Empty;
        }
    }
}
