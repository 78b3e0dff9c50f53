// Stand-in for ChromeTabs, written for this project.
using System.Windows;
using System.Windows.Markup;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
[assembly: XmlnsDefinition("http://chrometabs.com", "ChromeTabs")]
