using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("Navsuite")]
[assembly: AssemblyProduct("Navsuite")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("Navsuite.Tests")]
[assembly: InternalsVisibleTo("Navsuite.Harness")]
