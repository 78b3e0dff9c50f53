/*
 * Exposes the progress bar value, status text and indeterminate mode of a splash window as simple
 * members for callers that report progress.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObleMex.Update
{
    public partial class SplashWindow : Window
    {
        public SplashWindow()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// The getter truncates the bar's double value, so 42.7 reads as 42.
        /// </summary>
        public int Progress { get => (int)ProgressBar.Value; set => ProgressBar.Value = value; }

        public string StatusText
        {
            get => StatusTextBlock.Text;
            set => StatusTextBlock.Text = value;
        }

        public void SetIndeterminate(bool isIndeterminate)
        {
            ProgressBar.IsIndeterminate = isIndeterminate;
        }
    }
}
