using System.Reflection;
using System.Runtime.CompilerServices;
using Devart.Shell;

[assembly: AssemblyTitle("sytaTor Documenter for SQL Server")]
[assembly: AssemblyCompany("Devart")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: ProductInfo(ProductName = "sytaTor Documenter for SQL Server", CompanyName = "Devart", ConfigFolderName = "DocumenterSqlServer")]
[assembly: InternalsVisibleTo("Documenter.Tests")]
[assembly: InternalsVisibleTo("TryStudio")]
