using System.Reflection;
using System.Runtime.InteropServices;

// Title, product and version of the program; Help > About shows the version (Application.ProductVersion).
[assembly: AssemblyTitle("GalteTia Radon Monitor")]
[assembly: AssemblyDescription("Downloads, shows, saves and prints the tests of 1030 radon monitors.")]
[assembly: AssemblyCompany("GalteTia Corporation")]
[assembly: AssemblyProduct("GalteTia Radon Monitor")]
[assembly: AssemblyCopyright("Copyright © 2013 GalteTia Corporation")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
