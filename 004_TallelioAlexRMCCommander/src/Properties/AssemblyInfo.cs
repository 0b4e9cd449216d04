using System.Reflection;

[assembly: AssemblyTitle("Tallelio.Alex.RMCCommander")]
[assembly: AssemblyProduct("RMC Commander")]
[assembly: AssemblyCompany("Tallelio")]
[assembly: AssemblyVersion("1.0.0.0")]
