/*
 * Root of the view models, adding a check for whether code is running inside a visual designer.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.ComponentModel;
using System.Windows;

namespace ObleMex.Core.Presentation.ViewModel
{
    public abstract class ViewModelBase : ObservableObject
    {
        /// <summary>
        /// Makes a new DependencyObject on every call to query the designer flag.
        /// </summary>
        public static bool IsInDesignMode => DesignerProperties.GetIsInDesignMode(new DependencyObject());

        protected ViewModelBase() : base()
        {

        }
    }
}
