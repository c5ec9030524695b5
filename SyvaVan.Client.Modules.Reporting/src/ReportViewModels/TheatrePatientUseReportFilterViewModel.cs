/*
 * Backs the filter popup for the theatre patient item use report. It exposes the filter's date
 * range and patient reference as bindable properties that write through to the shared Filter
 * object. Its go-back command marks that filter cancelled and publishes it before navigating away.
 */
using System;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Client.Infrastructure.Services;
using System.ComponentModel.DataAnnotations;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(ITheatrePatientUseReportFilterViewModel))]
    public sealed class TheatrePatientUseReportFilterViewModel : EditFilterSearchViewModel<ReportTheatrePatientUseFilterDTO>, ITheatrePatientUseReportFilterViewModel
    {
        /// <summary>
        /// Runs ReportGoBack when the view executes ReportGoBackCommand.
        /// </summary>
        private DelegateCommand _reportGoBackCommand;
        private readonly DelegateCommand _suppressScanAutoEnter;


        [ImportingConstructor]
        public TheatrePatientUseReportFilterViewModel(ILookupsDataService dataService)
        {
            _reportGoBackCommand = new DelegateCommand(ReportGoBack);
            // The target DoNothing is empty, so running this command changes no state.
            _suppressScanAutoEnter = new DelegateCommand(DoNothing);
        }


        #region TheatrePatientUseReportFilterViewModel Members

        public ICommand ReportGoBackCommand
        {
            get { return _reportGoBackCommand; }
        }

        public string Title
        {
            get { return "Theatre Patient Item Use Report Filter"; }
        }


        private void ReportGoBack()
        {
            // Setting the flag first means the published filter already carries the cancellation
            // when listeners receive it.
            Filter.IsCancelSearch = true;
            FilterChangedEvent.Publish(Filter);

            GoBack();
            GoBack();
        }


        #endregion


        #region Scanner Errors

        public ICommand SuppressScanAutoEnter
        {
            get
            {
                return _suppressScanAutoEnter;
            }
        }


        /// <summary>
        /// Supress scanner Auto Enter command
        /// </summary>
        private void DoNothing()
        {
            //this does nothing on purpose
        }
        #endregion


        #region Filter DTO Properties

        /// <summary>
        /// Writes to Filter and raises change only when the value differs, so setting the same date
        /// again, or null again, raises nothing.
        /// </summary>
        public DateTime? DateFrom
        {
            get { return Filter.DateFrom; }
            set
            {
                if (Filter.DateFrom != value)
                {
                    Filter.DateFrom = value;
                    RaisePropertyChanged(() => DateFrom);
                }
            }
        }

        public DateTime? DateTo
        {
            get { return Filter.DateTo; }
            set
            {
                if (Filter.DateTo != value)
                {
                    Filter.DateTo = value;
                    RaisePropertyChanged(() => DateTo);
                }
            }
        }

        /// <summary>
        /// Uses string equality, so null and an empty string are treated as different and either is
        /// stored as entered.
        /// </summary>
        public string PatientRef
        {
            get { return Filter.PatientRef; }
            set
            {
                if (Filter.PatientRef != value)
                {
                    Filter.PatientRef = value;
                    RaisePropertyChanged(() => PatientRef);
                }
            }
        }

        #endregion
    }
}
