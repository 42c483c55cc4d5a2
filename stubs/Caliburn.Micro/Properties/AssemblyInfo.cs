// Stand-in for Caliburn.Micro's WPF framework (not served by the package registry), written for
// this project's callers and views.
using System.Windows.Markup;

// Lets the views write xmlns:cal="http://www.caliburnproject.org" for Message.Attach.
[assembly: XmlnsDefinition("http://www.caliburnproject.org", "Caliburn.Micro")]
