/*
 * Code-behind for the patient id window: it registers a ConfirmationTemplate dependency property
 * defaulting to null and loads its XAML in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;


namespace SyvaVan.Client.Modules.Autoclave.Interactivity
{
	public partial class PatientIdChildWindow
	{
		public static readonly DependencyProperty ConfirmationTemplateProperty =
			DependencyProperty.Register("ConfirmationTemplate", typeof(DataTemplate),
				typeof(PatientIdChildWindow), new PropertyMetadata(null));

		public PatientIdChildWindow()
		{
			InitializeComponent();
		}
	}
}
