// Stand-in for Microsoft.Xaml.Behaviors.Wpf, written for this project.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]
