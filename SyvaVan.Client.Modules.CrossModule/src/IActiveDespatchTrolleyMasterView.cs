namespace SyvaVan.Client.Modules.CrossModule
{
  /// <summary>
  /// Contract under which ActiveDespatchTrolleyMasterView is exported.
  /// </summary>
  public interface IActiveDespatchTrolleyMasterView
  {
  }
}
