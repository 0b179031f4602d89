using System.Collections.Generic;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;

/// <summary>
/// Saves an edited description as the object's MS_Description extended property (added when the
/// object had no description, else updated) and keeps it in the model. Objects in a schema are
/// named by their schema and name, columns by their table's too.
/// </summary>
internal class DescriptionSaveController : IDescriptionSaveController
{
    private static readonly Dictionary<string, string> LevelTypes = new Dictionary<string, string>
    {
        { "Schema", "SCHEMA" }, { "User", "USER" }, { "DatabaseRole", "ROLE" }, { "ApplicationRole", "APPLICATION ROLE" },
        { "Assembly", "ASSEMBLY" }, { "Table", "TABLE" }, { "View", "VIEW" }, { "Procedure", "PROCEDURE" },
        { "ScalarFunction", "FUNCTION" }, { "TableValuedFunction", "FUNCTION" }, { "AggregateFunction", "AGGREGATE" },
        { "Synonym", "SYNONYM" }, { "Sequence", "SEQUENCE" }, { "UserDataType", "TYPE" }, { "TableType", "TYPE" },
        { "ClrType", "TYPE" }, { "Rule", "RULE" }, { "Default", "DEFAULT" }, { "XmlSchemaCollection", "XML SCHEMA COLLECTION" },
        { "Column", "COLUMN" }
    };

    public void Save(IDataConnection connection, IDocModel model, string description)
    {
        IProperty property = model.GetMember("Description");
        List<KeyValuePair<string, string>> levels = new List<KeyValuePair<string, string>>();
        for (IDocModel item = model; item.ObjectType != "Database"; item = item.Owner is IDocModelCollection ? item.Owner.Owner : item.Owner)
        {
            string[] names = item.Name.Split(new[] { '.' }, 2);
            levels.Insert(0, new KeyValuePair<string, string>(LevelTypes[item.ObjectType], names[names.Length - 1]));
            if (names.Length == 2)
                levels.Insert(0, new KeyValuePair<string, string>("SCHEMA", names[0]));
        }
        string procedure = string.IsNullOrEmpty(property == null ? null : property.Value as string) ? "sys.sp_addextendedproperty" : "sys.sp_updateextendedproperty";
        IDbConnection db = connection.ConnectionSupport.LockIDbConnection(model.GetOwnerOfType("Database").Name);
        try
        {
            using (IDbCommand command = db.CreateCommand())
            {
                command.CommandText = "EXEC " + procedure + " @name = N'MS_Description', @value = @value";
                AddParameter(command, "@value", description);
                for (int i = 0; i < levels.Count; i++)
                {
                    command.CommandText += string.Format(", @level{0}type = @level{0}type, @level{0}name = @level{0}name", i);
                    AddParameter(command, "@level" + i + "type", levels[i].Key);
                    AddParameter(command, "@level" + i + "name", levels[i].Value);
                }
                command.ExecuteNonQuery();
            }
        }
        finally
        {
            connection.ConnectionSupport.UnlockIDbConnection(db, false);
        }
        if (property != null)
            property.Value = description;
    }

    private static void AddParameter(IDbCommand command, string name, string value)
    {
        IDbDataParameter parameter = command.CreateParameter();
        parameter.ParameterName = name;
        parameter.Value = value;
        command.Parameters.Add(parameter);
    }
}
