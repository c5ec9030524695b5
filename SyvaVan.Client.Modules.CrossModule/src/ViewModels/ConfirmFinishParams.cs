/*
 * Carries a reason and two label texts as plain settable strings.
 */
namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    public sealed class ConfirmFinishParams
	{
		public string Reason
		{
			get;
			set;
		}
		public string Label1Text
		{
			get;
			set;
		}
		public string Label2Text
		{
			get;
			set;
		}
	}
}
