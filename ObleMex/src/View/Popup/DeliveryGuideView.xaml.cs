/*
 * Popup window whose code-behind does nothing beyond loading its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using ObleMex.Core.Presentation.ViewModel;

namespace ObleMex.View.Popup
{
	[View(ViewType.Popup)]
	public partial class DeliveryGuideView : Window
	{
		public DeliveryGuideView()
		{
			InitializeComponent();
		}
	}
}
