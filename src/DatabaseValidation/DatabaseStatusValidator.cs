/*
 * Rejects "Database" models whose DatabaseStatus property is not the online status, giving a
 * message that names the database and its status. Every other object type falls through to the
 * base check.
 */
namespace DatabaseValidation
{
	using Devart.SytaTor.Documenter;
	using Devart.SytaTor.SqlServer;
	using DatabaseDocumenter;

	internal class DatabaseStatusValidator: DocModelUtils
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool IsValidDocModel(IDocModel model, out string message)
		{
			if (model.ObjectType == "Database")
			{
				string status = (string)DocModelExtensions.GetMemberValue<IncludableList<IProperty>>(model, "DatabaseProperties").Find((p) => p.Name == "DatabaseStatus").Value;
				// string.Equals compares ordinally and case-sensitively; a null status fails.
				if (string.Equals(status, SqlDatabaseModelBuilder.OnlineStatus))
				{
					message = null;

					return true;
				}
				else
				{
					message = string.Format(SqlDocumenterSR.DatabaseIsNotOnlineMessage, model.Name, status);

					return false;
				}
			}

			return base.IsValidDocModel(model, out message);
		}
	}
}
