/*
 * Authorisation view model contract for a theatre operator scan that takes a username.
 */
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.Authorisation.ViewModels
{
 public interface ITheatreOperatorScanViewModel : IAuthoriseViewModel
 {
  string Username { get; set; }
 }
}
