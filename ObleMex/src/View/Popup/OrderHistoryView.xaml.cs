/*
 * Window tagged PopupDependant whose code-behind only loads its XAML content.
 */
using ObleMex.Core.Presentation.ViewModel;
using System.Windows;

namespace ObleMex.View.Popup
{
	[View(ViewType.PopupDependant)]
	public partial class OrderHistoryView : Window
	{
		public OrderHistoryView()
		{
			InitializeComponent();
		}
	}
}
