using System.Reflection;

[assembly: AssemblyTitle("Tallelio.Alex.RMCCommander")]
[assembly: AssemblyProduct("RMC Commander")]
[assembly: AssemblyCompany("Tallelio")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("RMCCommander.Tests")]
[assembly: Tallelio.Alex.Features.Feature(typeof(Tallelio.Alex.RMCCommander.Commands.ComPortPropertyCommand))]
[assembly: Tallelio.Alex.Features.Feature(typeof(Tallelio.Alex.RMCCommander.Commands.ForceDisconnectCommand))]
[assembly: Tallelio.Alex.Features.Feature(typeof(Tallelio.Alex.RMCCommander.Commands.MultiTargetScriptExecCommand))]
