using System;
using System.Collections.Generic;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter.SqlServer;
using DbObjectReaders;
using ModelResolution;
using SchemaScopedReport;
using SqlServer.ViewMetadata;

namespace Functions
{
    /// <summary>
    /// Reads scalar, table-valued and aggregate functions (T-SQL and CLR) under their schemas. A
    /// table-valued function gets its return value as its first parameter, whose data type is
    /// the returned table; the column, index and constraint readers below put their models
    /// there.
    /// </summary>
    internal class FunctionReader : MetadataLoaderBase
    {
        private const byte BodyPropertyKey = 2;

        public FunctionReader()
            : base("Functions")
        {
        }

        public override string GetQuery(string database)
        {
            if (IsSqlAzure())
            {
                return Queries.Functions2005Azure;
            }
            return IsSqlServer2005() ? Queries.Functions2005 : Queries.Functions2000;
        }

        public override void Read(IDataReader reader)
        {
            SqlFunctionModel model = new SqlFunctionModel(new ObjectModelName(Context.NameConverter), GetLocation());
            model.Name = reader.GetString(reader.GetOrdinal("routine_name"));
            model.Type = DbObjectReader.ToDbObjectType(reader.GetString(reader.GetOrdinal("type")), true);
            model.IsSystem = reader.Get("isSystem", false);
            model.AnsiQuotes = reader.Get("uses_quoted_identifier", true);
            model.AnsiNulls = reader.Get("uses_ansi_nulls", true);
            model.IsSchemaBound = reader.Get("schema_bound", false);
            model.IsEncrypted = reader.Get("encrypted", false);
            model.ReturnsNullOnNullInput = reader.Get("null_on_null_input", false);
            model.ExecuteAs = reader.Get("execute_as_principal_id", 0) == -2 ? "OWNER" : reader.Get<string>("execute_as", null);
            model.Properties.SetProperty<long>(ViewMetadataLoader.ObjectIdPropertyKey, reader.Get("object_id", -1));
            string assembly = reader.Get<string>("assembly_name", null);
            if (!string.IsNullOrEmpty(assembly))
            {
                model.AddReference(CreateReference(assembly, DbObjectType.Assembly, "Assembly"));
                model.EntityName = new List<string> { reader.Get("assembly_class", string.Empty), reader.Get("assembly_method", string.Empty) };
            }
            string definition = reader.Get<string>("routine_definition", null);
            if (definition != null)
            {
                model.SetCachedString(BodyPropertyKey, definition, Cache);
            }
            string owner = reader.Get("principal_name", string.Empty);
            if (owner.Length > 0)
            {
                model.Owner = CreateReference(owner, DbObjectType.User, "ObjectOwner");
            }
            AttachToSchema(model, reader.GetString(reader.GetOrdinal("schema_name")));
            if (model.Type == DbObjectType.TableValuedFunction && model.ParentUID != Guid.Empty)
            {
                AddReturnTable(model);
            }
        }

        private void AddReturnTable(SqlFunctionModel function)
        {
            SqlTableTypeModel table = new SqlTableTypeModel(new ObjectModelName(Context.NameConverter), GetLocation());
            table.Name = function.Name;
            SqlParameterModel result = new SqlParameterModel(GetLocation());
            result.Name = string.Empty;
            result.Direction = ParameterDirection.ReturnValue;
            result.AddReference(new DbObjectReference { Name = "TABLE", Type = DbObjectType.UserTableType, Description = "DataType", Object = table });
            result.RootUID = function.RootUID;
            result.ParentUID = function.UID;
            AddModel(result, null);
            table.RootUID = function.RootUID;
            table.ParentUID = result.UID;
            AddModel(table, null);
        }
    }
}
