/*
 * Popup window whose code-behind only builds its XAML-defined content when constructed.
 */
using ObleMex.Core.Presentation.ViewModel;
using System.Windows;

namespace ObleMex.View.Popup
{
	[View(ViewType.Popup)]
	public partial class ChangePasswordView : Window
	{
		public ChangePasswordView()
		{
			InitializeComponent();
		}
	}
}
