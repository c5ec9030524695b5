using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;
using SyvaVan.Client.Modules.Reporting.Services;
using Xunit;

namespace SyvaVan.Tests.Reporting
{
    /// <summary>
    /// Every report screen of the module names a report definition that the module embeds, so no
    /// report fails with "Report Definition not known" when its results are shown.
    /// </summary>
    public sealed class ReportDefinitionTests
    {
        [Fact]
        public void EveryReportNamesAnEmbeddedDefinition()
        {
            Type[] types;
            try
            {
                types = typeof(PackHistoryReportViewModel).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // The views derive from WPF controls, which Mono cannot load.
                types = e.Types.Where(t => t != null).ToArray();
            }

            var reports = types.Where(t => !t.IsAbstract && IsReport(t)).ToList();
            var names = reports.Select(t => (string)t.GetProperty("ReportName").GetValue(FormatterServices.GetUninitializedObject(t), null))
                // Two reports take their name from the menu entry that opens them.
                .Where(n => n != null)
                .Concat(new[] { "WashAreaReturnsByLocationReport", "WashAreaReturnsByLocationGroupedReport", "TheatreUseReport" })
                .ToList();

            Assert.True(reports.Count > 90);
            var service = new EmbeddedReportService();
            Assert.DoesNotContain(names, n => string.IsNullOrEmpty(service.GetReportPath(n)));
        }

        private static bool IsReport(Type type)
        {
            for (var t = type.BaseType; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(ReportSearchResultsViewModel<,>) || t.GetGenericTypeDefinition() == typeof(ReportViewModel<>)))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
