using System.Reflection;
using Tallelio.Alex.Features;

[assembly: AssemblyTitle("Tallelio.Alex")]
[assembly: AssemblyProduct("RMC Commander")]
[assembly: AssemblyCompany("Tallelio")]
[assembly: AssemblyVersion("1.0.0.0")]

[assembly: Feature(typeof(Tallelio.Alex.Commands.AlexOptionDialogCommand))]
[assembly: Feature(typeof(Tallelio.Alex.Commands.ChangeGlobalPasswordCommand))]
[assembly: Feature(typeof(Tallelio.Alex.Commands.GuevaraOptionDialogCommand))]
[assembly: Feature(typeof(Tallelio.Alex.Views.SessionViewFactory))]
