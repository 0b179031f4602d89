using System.Reflection;
using Devart.Shell;

[assembly: AssemblyTitle("sytaTor Documenter for SQL Server Add-in")]
[assembly: AssemblyCompany("Devart")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: ProductInfo(ProductName = "sytaTor Documenter for SQL Server", CompanyName = "Devart", ConfigFolderName = "DocumenterSqlServer")]
