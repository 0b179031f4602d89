using Devart.SytaTor;
using Devart.SytaTor.Documenter;

/// <summary>
/// The decryptor of the modules a database keeps encrypted. Their text is not recovered here:
/// an encrypted module is documented without it, its script made from its model.
/// </summary>
internal class SourceDecryptor : ISourceDecryptor
{
	public void Decrypt(IDataConnectionSupport connection, IDbObjectModel databaseModel)
	{
	}
}
