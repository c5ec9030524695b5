using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Linq;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Modules.Reporting.Services;
using SyvaVan.Client.Modules.Reporting.ViewModels;
using SyvaVan.Tests.Transfer;
using Xunit;

namespace SyvaVan.Tests.Reporting
{
    /// <summary>
    /// The reporting menu and the report screens composed by MEF from their real parts, with the
    /// report definitions the module embeds. Mono cannot make a WinForms control without a
    /// display, so the viewers are made by Viewers (the real definition lookup, no control
    /// construction); what each report binds to its viewer is then read from the ReportViewer
    /// stand-in and checked against the embedded definition.
    /// </summary>
    public sealed class ReportKit : IDisposable
    {
        public ReportKit(params Type[] parts)
        {
            Kit = new ScreenKit(new[] { typeof(ReportingViewModel), typeof(CommonViewModel), typeof(LookupsDataService), typeof(EmbeddedReportService) }.Concat(parts).ToArray(), "MainRegion", "PopupRegion");
            Kit.Parts.Container.ComposeExportedValue<IEmbeddedReportViewerService>(Viewers);
        }

        public ScreenKit Kit { get; private set; }

        public ViewersWithoutDisplay Viewers { get; } = new ViewersWithoutDisplay();

        public IReportingViewModel Menu
        {
            get { return Kit.Parts.Get<IReportingViewModel>(); }
        }

        /// <summary>
        /// Exports the report's and its filter's view models under their view names (as their
        /// views are exported), then runs the menu command that opens the report.
        /// </summary>
        public TReport Open<TReport, TFilter>(string reportView, string filterView, Func<IReportingViewModel, System.Windows.Input.ICommand> command)
        {
            var report = Kit.Parts.AddView(reportView, Kit.Parts.Get<TReport>());
            Kit.Parts.AddView(filterView, Kit.Parts.Get<TFilter>());
            command(Menu).Execute(null);
            return report;
        }

        /// <summary>
        /// The data set names and the parameter names the embedded definition of that report
        /// declares.
        /// </summary>
        public static Tuple<string[], string[]> Definition(string reportName)
        {
            var path = new EmbeddedReportService().GetReportPath(reportName);
            Assert.False(string.IsNullOrEmpty(path), "No definition embedded for " + reportName);
            using (var stream = typeof(EmbeddedReportService).Assembly.GetManifestResourceStream(path))
            {
                var xml = XDocument.Load(stream);
                XNamespace ns = xml.Root.Name.Namespace;
                return Tuple.Create(
                    xml.Descendants(ns + "DataSet").Select(d => (string)d.Attribute("Name")).ToArray(),
                    xml.Descendants(ns + "ReportParameter").Select(d => (string)d.Attribute("Name")).ToArray());
            }
        }

        /// <summary>
        /// The viewer made for that report: its definition is the report's embedded one, every
        /// data set and parameter bound is one the definition declares, and the data sets bound
        /// are those given, in order.
        /// </summary>
        public ReportViewer AssertShown(string reportName, params string[] dataSets)
        {
            var viewer = Viewers.Made.Last();
            var definition = Definition(reportName);
            Assert.Equal(new EmbeddedReportService().GetReportPath(reportName), viewer.LocalReport.ReportEmbeddedResource);
            Assert.Equal(dataSets, viewer.LocalReport.DataSources.Select(d => d.Name).ToArray());
            Assert.Empty(dataSets.Except(definition.Item1));
            Assert.Empty(viewer.LocalReport.GetParameters().Select(p => p.Name).Except(definition.Item2));
            return viewer;
        }

        public object Data(ReportViewer viewer, string dataSet)
        {
            return viewer.LocalReport.DataSources.Single(d => d.Name == dataSet).Value;
        }

        public void Dispose()
        {
            Kit.Dispose();
        }
    }

    /// <summary>
    /// Makes report viewers as EmbeddedReportViewerService.Create does (local report from the
    /// embedded definition of the report name, an unknown name refused) but without building the
    /// WinForms control, which needs a display. Nothing in the module exports or prints a viewer.
    /// </summary>
    public sealed class ViewersWithoutDisplay : IEmbeddedReportViewerService
    {
        private static readonly FieldInfo LocalReportField = typeof(ReportViewer).GetField("_localReport", BindingFlags.NonPublic | BindingFlags.Instance);

        public List<ReportViewer> Made { get; } = new List<ReportViewer>();

        public ReportViewer Create(string reportName)
        {
            var definition = new EmbeddedReportService().GetReportPath(reportName);
            if (string.IsNullOrEmpty(definition))
            {
                throw new InvalidOperationException("Report Definition not known - " + reportName);
            }

            var viewer = (ReportViewer)FormatterServices.GetUninitializedObject(typeof(ReportViewer));
            LocalReportField.SetValue(viewer, new LocalReport { ReportEmbeddedResource = definition });
            Made.Add(viewer);
            return viewer;
        }

        public void ExportToPDF(ReportViewer viewer, string path)
        {
            throw new NotSupportedException();
        }

        public void Print(ReportViewer viewer, string printer, bool isLabel, Size? labelSettingSize, Size? labelReportSize, Action callback)
        {
            throw new NotSupportedException();
        }

        public void Print(ReportViewer viewer, string printer, bool isLabel, Size? labelSettingSize, Size? labelReportSize, bool hidePrintDialog, Action callback)
        {
            throw new NotSupportedException();
        }
    }
}
