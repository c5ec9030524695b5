/*
 * Exposes the fields of a WorkstationFilterDTO as bindable properties for a filter dialog. Each
 * setter writes straight through to the base class's Filter object, so the DTO holds all the state
 * and nothing is copied. PropertyChanged is raised only when a value actually changes. Applying or
 * cancelling the filter is left to EditFilterSearchViewModel.
 */
#region Using Directives

using System.ComponentModel.Composition;

using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Client.Infrastructure.Services;

using System.Linq.Expressions;

#endregion

namespace SyvaVan.Client.Modules.WorkstationManagement.ViewModels
{
    /// <summary>
    /// Exported through MEF under its interface, so the filter view resolves it by that contract
    /// rather than by concrete type.
    /// </summary>
    [Export(typeof(IWorkstationFilterViewModel))]
    public class WorkstationFilterViewModel : EditFilterSearchViewModel<WorkstationFilterDTO>,
                                              IWorkstationFilterViewModel
    {
        #region Constructor

        [ImportingConstructor]
        public WorkstationFilterViewModel()
        {
        }

        #endregion

        #region Properties

        public string Title { get { return "Workstation Filter"; } }

        #region Here

        public bool IncludeInactive
        {
            get
            {
                return this.Filter.IncludeInactive;
            }
            set
            {
                // The equality check skips redundant change notifications, so re-setting the same
                // value does not make bound controls refresh.
                if (this.Filter.IncludeInactive != value)
                {
                    this.Filter.IncludeInactive = value;

                    this.RaisePropertyChanged(() => this.IncludeInactive);
                }
            }
        }

        public bool ShowLicencedOnly
        {
            get
            {
                return this.Filter.ShowLicencedOnly;
            }
            set
            {
                if (this.Filter.ShowLicencedOnly != value)
                {
                    this.Filter.ShowLicencedOnly = value;

                    this.RaisePropertyChanged(() => this.ShowLicencedOnly);
                }
            }
        }
        #endregion

        public string WorkstationName
        {
            get
            {
                return this.Filter.WorkstationName;
            }
            set
            {
                // String != compares values, so the same text in a new instance is no change, but
                // going from null to an empty string is a change.
                if (this.Filter.WorkstationName != value)
                {
                    this.Filter.WorkstationName = value;

                    this.RaisePropertyChanged(() => this.WorkstationName);
                }
            }
        }

        public string Nickname
        {
            get
            {
                return this.Filter.Nickname;
            }
            set
            {
                if (this.Filter.Nickname != value)
                {
                    this.Filter.Nickname = value;

                    this.RaisePropertyChanged(() => this.Nickname);
                }
            }
        }

        /// <summary>
        /// Maps onto the DTO's PageSize. No range check is made here, so zero or negative values
        /// reach the filter unchanged.
        /// </summary>
        public int MaximumRecordsPerPage
        {
            get
            {
                return this.Filter.PageSize;
            }
            set
            {
                if (this.Filter.PageSize != value)
                {
                    this.Filter.PageSize = value;

                    this.RaisePropertyChanged(() => this.MaximumRecordsPerPage);
                }
            }
        }


        #endregion
    }
}
