using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
	/// <summary>
	/// Search screen for autoclaves, filtered by AutoclaveFilterDTO with AutoclaveHeaderDTO rows.
	/// Beyond add and edit it offers display ordering, cycle reset, and both general notes and
	/// failure notes.
	/// </summary>
	public interface IAutoclaveManagementViewModel : ISearchResultsViewModel<AutoclaveFilterDTO, AutoclaveHeaderDTO> 
	{
		#region Commands

		/// <summary>
		/// The commands are read-only, so a view binds to them but never replaces them.
		/// </summary>
		ICommand AddCommand { get; }
        ICommand EditCommand { get; }
        /// <summary>
        /// Gets the display order command.
        /// </summary>
        /// <value>
        /// The display order command.
        /// </value>
        ICommand DisplayOrderCommand { get; }
        /// <summary>
        /// Gets the reset cycle command.
        /// </summary>
        /// <value>
        /// The reset cycle command.
        /// </value>
        ICommand ResetCycleCommand { get; }
        /// <summary>
        /// Gets the manage notes command.
        /// </summary>
        /// <value>
        /// The manage notes command.
        /// </value>
        ICommand ManageNotesCommand { get; }
        /// <summary>
        /// Gets the manage failure notes command.
        /// </summary>
        /// <value>
        /// The manage failure notes command.
        /// </value>
        ICommand ManageFailureNotesCommand { get; }


		#endregion
	}
}
