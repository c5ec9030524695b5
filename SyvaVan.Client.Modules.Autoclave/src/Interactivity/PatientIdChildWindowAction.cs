/*
 * Popup action that supplies the window for a patient id confirmation. GetChildWindow requires a
 * Confirmation and uses the window set in ChildWindow, or else a new PatientIdChildWindow. It
 * binds the confirmation as the window's DataContext before returning it.
 */
using System;
using System.Windows;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;
using PopupChildWindowActionBase = SyvaVan.Client.Infrastructure.Interactivity.PopupChildWindowActionBase;

namespace SyvaVan.Client.Modules.Autoclave.Interactivity
{
	public class PatientIdChildWindowAction : PopupChildWindowActionBase
	{
		public static readonly DependencyProperty ChildWindowProperty =
			DependencyProperty.Register("ChildWindow", typeof(ChildWindow),
				typeof(PatientIdChildWindowAction), new PropertyMetadata(null));

		public ChildWindow ChildWindow
		{
			get { return (ChildWindow)GetValue(ChildWindowProperty); }
			set { SetValue(ChildWindowProperty, value); }
		}

		protected override ChildWindow GetChildWindow(Notification notification)
		{
			// A null notification and a plain Notification both end up null here, since "as"
			// yields null for either, so both throw.
			Confirmation confirmation = notification as Confirmation;
			if (confirmation == null)
				throw new ArgumentException("Expected a non-null confirmation");

			// A preset ChildWindow is shared across calls, while the default path builds a new
			// window every time.
			var window = ChildWindow ?? this.CreateDefaultWindow(confirmation);
			
			window.DataContext = confirmation;
			return window;
		}

		private ChildWindow CreateDefaultWindow(Notification notification)
		{
			return new PatientIdChildWindow();
		}
	}
}
