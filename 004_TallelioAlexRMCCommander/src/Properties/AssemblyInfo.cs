using System.Reflection;
using Tallelio.Alex.Features;

[assembly: AssemblyTitle("Tallelio.Alex.RMCCommander")]
[assembly: AssemblyProduct("RMC Commander")]
[assembly: AssemblyCompany("Tallelio")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("RMCCommander.Tests")]
[assembly: Tallelio.Alex.Features.Feature(typeof(Tallelio.Alex.RMCCommander.Commands.ComPortPropertyCommand))]
[assembly: Tallelio.Alex.Features.Feature(typeof(Tallelio.Alex.RMCCommander.Commands.ForceDisconnectCommand))]
[assembly: Tallelio.Alex.Features.Feature(typeof(Tallelio.Alex.RMCCommander.Commands.MultiTargetScriptExecCommand))]

[assembly: Feature(typeof(Tallelio.Alex.RMCCommander.Views.RMCTreeViewFactory))]
[assembly: Feature(typeof(Tallelio.Alex.RMCCommander.Views.RMCListViewFactory))]
[assembly: Feature(typeof(Tallelio.Alex.RMCCommander.Views.ComPortListViewFactory))]
[assembly: Feature(typeof(Tallelio.Alex.RMCCommander.Views.RMCTerminalViewFactory))]
[assembly: Feature(typeof(Tallelio.Alex.RMCCommander.Views.ConnectPortTerminalViewFactory))]
[assembly: Feature(typeof(Tallelio.Alex.RMCCommander.Commands.BasicConfigCommand))]
[assembly: Feature(typeof(Tallelio.Alex.RMCCommander.Commands.NetworkConfigCommand))]
[assembly: Feature(typeof(Tallelio.Alex.RMCCommander.Commands.SerialConfigCommand))]
[assembly: Feature(typeof(Tallelio.Alex.RMCCommander.Commands.TargetConfigCommand))]
[assembly: Feature(typeof(Tallelio.Alex.RMCCommander.Commands.MailConfigCommand))]
[assembly: Feature(typeof(Tallelio.Alex.RMCCommander.Commands.SpyConfigCommand))]
[assembly: Feature(typeof(Tallelio.Alex.RMCCommander.Commands.DateTimeConfigCommand))]
