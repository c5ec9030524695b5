/*
 * Backs the filter popup for procedure cluster searches. Its properties read and write the
 * inherited Filter directly and notify only on real changes. When the view data is initialised, it
 * loads every procedure through the bookings data service and exposes them for binding, sorted by
 * CodeAndDescription. Two flags are linked: turning SearchParentProcedureExtraOnly off also turns
 * IncludeChildProcedureExtrasInResults off.
 */
using System.Linq.Expressions;
using System.Windows;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using System.Collections.ObjectModel;
using System.Linq;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Client.Modules.BookingsManagement.Services;


namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    [Export(typeof(IProcedureExtraFilterViewModel))]
    public class ProcedureExtraFilterViewModel : EditFilterSearchViewModel<ProcedureExtraFilterDTO>, IProcedureExtraFilterViewModel
    {
        #region Fields

        private readonly IBookingsManagementDataService _bookingsManagementDataService;
        /// <summary>
        /// This is null until the GetAllProcedures callback arrives. It is then replaced as a whole
        /// rather than filled in place, so the Procedures setter's notification is what updates the
        /// bindings.
        /// </summary>
        private ObservableCollection<ProcedureListDTO> _procedures;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public ProcedureExtraFilterViewModel(IBookingsManagementDataService bookingsManagementDataService)
        {
            _bookingsManagementDataService = bookingsManagementDataService;
        }

        #endregion

        #region Properties

        public ObservableCollection<ProcedureListDTO> Procedures 
        {
            get { return _procedures; }
            set
            {
                // This is a reference comparison, so assigning a new collection with the same
                // items still notifies.
                if (_procedures != value)
                {
                    _procedures = value;
                    RaisePropertyChanged(() => this.Procedures);
                }
            }
        }

        #region IProcedureExtraFilterViewModel Members

        public string Title { get { return "Procedure Cluster Filter"; } }

        public bool IncludeInactive
        {
            get { return Filter.IncludeInactive; }
            set
            {
                if (Filter.IncludeInactive != value)
                {
                    Filter.IncludeInactive = value;
                    RaisePropertyChanged(() => this.IncludeInactive);
                }
            }
        }

        public string Description
        {
            get { return Filter.Description; }
            set
            {
                if (Filter.Description != value)
                {
                    Filter.Description = value;
                    RaisePropertyChanged(() => this.Description);
                }
            }
        }

        public bool SearchParentProcedureExtraOnly
        {
            get { return Filter.SearchParentProcedureExtraOnly; }
            set
            {
                if (Filter.SearchParentProcedureExtraOnly != value)
                {
                    Filter.SearchParentProcedureExtraOnly = value;
                    // The second flag is set through its property rather than through Filter, so
                    // its own notification fires too. Turning parent-only on leaves the child flag
                    // as it was.
                    if (!value)
                        IncludeChildProcedureExtrasInResults = false;
                    RaisePropertyChanged(() => this.SearchParentProcedureExtraOnly);
                }
            }
        }

        public bool IncludeChildProcedureExtrasInResults
        {
            get { return Filter.IncludeChildProcedureExtrasInResults; }
            set
            {
                if (Filter.IncludeChildProcedureExtrasInResults != value)
                {
                    Filter.IncludeChildProcedureExtrasInResults = value;
                    RaisePropertyChanged(() => this.IncludeChildProcedureExtrasInResults);
                }
            }
        }

        #endregion

        #endregion

        protected override void InitViewData()
        {
            base.InitViewData();

            // The load is asynchronous and runs after the base initialisation. The callback wraps
            // the result in a new sorted collection; for example, entries with CodeAndDescription
            // "B2 …" and "A1 …" arrive ordered A1, then B2, using the default culture-aware string
            // comparer.
            _bookingsManagementDataService.GetAllProcedures(
                (list) => Procedures = new ObservableCollection<ProcedureListDTO>(list.OrderBy(x => x.CodeAndDescription))
                );
        }
    }
}
