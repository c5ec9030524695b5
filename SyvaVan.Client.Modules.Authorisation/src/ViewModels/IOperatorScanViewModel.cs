/*
 * Authorisation view model contract for an operator scan screen that takes only a username.
 */
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.Authorisation.ViewModels
{
 public interface IOperatorScanViewModel : IAuthoriseViewModel
 {
  string Username { get; set; }
 }
}
