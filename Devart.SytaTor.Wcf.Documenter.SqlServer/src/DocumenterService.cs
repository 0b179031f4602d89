/*
 * Exposes a COM-visible documenter entry point that hands each documentation request to a separate
 * process reached over a local named pipe. The two property overrides give the base class the pipe
 * address and the executable path. GenerateDocumentation first calls LoadServer, then calls the
 * WCF documenter contract through Service.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Devart.SytaTor.Wcf;
using Devart.SytaTor;
using Devart.SytaTor.Wcf.Interfaces;

namespace Devart.SytaTor.Wcf.Documenter.SqlServer
{
  [Guid("DA43DA12-B043-4496-8824-48B4574418E5")]
  [ComVisible(true)]
  public class DocumenterService : SytaTorService, IDocumenterFeature
  {
    public const string Url = "net.pipe://localhost/SytaTorDocumenterService";
    public const string ApplicationName = @"..\documentersql.exe";

    protected override string ServiceUrl
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return Url; }
    }
    
    protected override string ApplicationExeName
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return ApplicationName; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GenerateDocumentation(string connectionString, string database)
    {
      // Runs before the cast, so the base class has its server loaded when Service is used.
      LoadServer(true, true);
      ((IWcfDocumenterFeature)Service).GenerateDocumentation(connectionString, database);
    }
  }
}
