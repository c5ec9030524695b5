using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// What ImportCSVPackViewModel offers to its view: the file layout (version 1 or 2), the file
    /// to load, the transfer point a version 1 file goes into, and the save.
    /// </summary>
    public interface IImportCSVPackViewModel : IAddEditViewModel<ImportCSVPackDTO>
    {
        bool IsVersionOne { get; set; }
        bool IsVersionTwo { get; set; }
        string VersionNote { get; }
        string FileName { get; }
        Guid? ImportTransferPointId { get; set; }
        ObservableCollection<ForeignKeyItem> TransferPoints { get; }
        ICommand OpenFileCommand { get; }
    }
}
