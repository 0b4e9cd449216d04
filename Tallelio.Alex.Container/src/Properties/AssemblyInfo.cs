using System.Reflection;

[assembly: AssemblyTitle("RNEnv")]
[assembly: AssemblyProduct("RMC Commander")]
[assembly: AssemblyCompany("Tallelio")]
[assembly: AssemblyVersion("1.0.0.0")]
