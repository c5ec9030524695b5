/*
 * Authorisation view model contract for a login screen that takes a username and password.
 */
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.Authorisation.ViewModels
{
 public interface ILoginViewModel : IAuthoriseViewModel
 {
  string Username { get; set; }
  string Password { get; set; }
 }
}
