/*
 * Loads the page's XAML layout, then binds it to an AccountingViewModel from ViewModelLocator as
 * its DataContext.
 */
using System.ComponentModel;
using System.Windows.Controls;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Presentation.ViewModel.Page;

namespace ObleMex.View.Page;

/// <summary>
/// AccountingView.xaml에 대한 상호 작용 논리
/// </summary>
[View(ViewType.Page), Description("정산")]
public partial class AccountingView : UserControl
{
    public AccountingView()
    {
        InitializeComponent();
        // Set after InitializeComponent, so it replaces any DataContext the markup assigns.
        DataContext = ViewModelLocator.GetInstance<AccountingViewModel>();
    }
}
