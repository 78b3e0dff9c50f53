/*
 * Loads the page's XAML layout, then binds it to an ExtraChargeViewModel from ViewModelLocator, so
 * its bindings resolve against that view model.
 */
using System.ComponentModel;
using System.Windows.Controls;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Presentation.ViewModel.Page;

namespace ObleMex.View.Page
{
    /// <summary>
    /// ExtraChargeView.xaml에 대한 상호 작용 논리
    /// </summary>
    [View(ViewType.Page), Description("할증")]
    public partial class ExtraChargeView : UserControl
    {
        public ExtraChargeView()
        {
            InitializeComponent();
            // Set after InitializeComponent, so it replaces any DataContext the markup assigns.
            DataContext = ViewModelLocator.GetInstance<ExtraChargeViewModel>();
        }
    }
}
