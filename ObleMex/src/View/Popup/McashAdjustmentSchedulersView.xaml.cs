/*
 * Window tagged ViewType.Popup and paired with the McashAdjustmentSchedulers view model type;
 * constructing it only loads its XAML content.
 */
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Presentation.ViewModel.Popup;
using System.Windows;
using System.Windows.Controls;

namespace ObleMex.View.Popup
{
	[View(ViewType.Popup, ViewModelType.McashAdjustmentSchedulers)]
	public partial class McashAdjustmentSchedulersView : Window
	{
		public McashAdjustmentSchedulersView()
		{
			InitializeComponent();
		}
	}
}
