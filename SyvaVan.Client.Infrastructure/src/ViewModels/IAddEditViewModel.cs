/*
 * Adds an IsEditing flag to an editable view model whose DTO type must derive from TransferObject.
 */
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Infrastructure.ViewModels
{
    public interface IAddEditViewModel<TDto> : IEditableViewModel<TDto>
        where TDto : TransferObject
    {
        bool IsEditing { get; }
    }
}
