using System.Runtime.InteropServices;
using System.ServiceModel;

namespace Devart.SytaTor.Wcf
{
  /// <summary>
  /// What other programs ask the documenter for, through the COM-visible client.
  /// </summary>
  [ComVisible(true)]
  [Guid("6F2B8C41-0D3E-4A57-9C18-7E5A2B4D6F90")]
  public interface IDocumenterFeature
  {
    void GenerateDocumentation(string connectionString, string database);
  }
}

namespace Devart.SytaTor.Wcf.Interfaces
{
  /// <summary>
  /// The same request as the studio's service receives it.
  /// </summary>
  [ServiceContract]
  public interface IWcfDocumenterFeature
  {
    [OperationContract]
    void GenerateDocumentation(string connectionString, string database);
  }
}
