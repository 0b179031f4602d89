using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Repository;
using Devart.SytaTor.Utils;
using ModelResolution;

namespace DbObjectReaders
{
    /// <summary>
    /// Base of the metadata readers: a named reader that runs after the readers it names as
    /// parents, turns each row of its query into models and hands them to the context. The
    /// helpers below are known to the readers under several names each; every name is one
    /// member here, and the names of one helper lead to the same code.
    /// </summary>
    internal abstract class DbObjectReader : IServerReader
    {
        /// <summary>
        /// Object type codes of sys.objects for each kind of object.
        /// </summary>
        private static readonly KeyValuePair<DbObjectType, string[]>[] TypeCodes =
        {
            new KeyValuePair<DbObjectType, string[]>(DbObjectType.Table, new[] { "U" }),
            new KeyValuePair<DbObjectType, string[]>(DbObjectType.View, new[] { "V" }),
            new KeyValuePair<DbObjectType, string[]>(DbObjectType.Procedure, new[] { "P", "PC", "RF", "X" }),
            new KeyValuePair<DbObjectType, string[]>(DbObjectType.Function, new[] { "FN", "FS" }),
            new KeyValuePair<DbObjectType, string[]>(DbObjectType.TableValuedFunction, new[] { "IF", "TF", "FT" }),
            new KeyValuePair<DbObjectType, string[]>(DbObjectType.Aggregate, new[] { "AF" }),
            new KeyValuePair<DbObjectType, string[]>(DbObjectType.Trigger, new[] { "TR", "TA" }),
            new KeyValuePair<DbObjectType, string[]>(DbObjectType.CheckConstraint, new[] { "C" }),
            new KeyValuePair<DbObjectType, string[]>(DbObjectType.DefaultConstraint, new[] { "D" }),
            new KeyValuePair<DbObjectType, string[]>(DbObjectType.Default, new[] { "D" }),
            new KeyValuePair<DbObjectType, string[]>(DbObjectType.UniqueKey, new[] { "UQ", "PK" }),
            new KeyValuePair<DbObjectType, string[]>(DbObjectType.ForeignKey, new[] { "F" }),
            new KeyValuePair<DbObjectType, string[]>(DbObjectType.Rule, new[] { "R" }),
            new KeyValuePair<DbObjectType, string[]>(DbObjectType.Synonym, new[] { "SN" }),
            new KeyValuePair<DbObjectType, string[]>(DbObjectType.Sequence, new[] { "SO" }),
            new KeyValuePair<DbObjectType, string[]>(DbObjectType.Queue, new[] { "SQ" }),
            new KeyValuePair<DbObjectType, string[]>(DbObjectType.UserTableType, new[] { "TT" }),
        };

        private readonly List<string> parentNames = new List<string>();

        protected DbObjectReader(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public IEnumerable<string> ParentNames
        {
            get { return parentNames; }
        }

        public IServerReaderContext Context { get; set; }

        /// <summary>
        /// Adds a parent: the reader runs after every reader it names.
        /// </summary>
        public void SetParentName(string parentName)
        {
            parentNames.Add(parentName);
        }

        public virtual void BeforeFetch()
        {
        }

        public virtual string GetQuery(string database)
        {
            throw new NotSupportedException();
        }

        public abstract void Read(IDataReader reader);

        public virtual void AfterFetch()
        {
        }

        protected ITextCache Cache
        {
            get { return Context.TextCache; }
        }

        /// <summary>
        /// True when the models are read from a backup, not from a live server.
        /// </summary>
        protected bool IsBackup
        {
            get { return (bool)Context.ServerInfo.GetProperty("IsBackup"); }
        }

        protected IServerInformation GetConnection()
        {
            return Context.ServerInfo;
        }

        #region Location of the models

        protected ILocation CRG
        {
            get { return Context.Location; }
        }

        protected ILocation GetLocation() { return Context.Location; }
        protected ILocation GetDatabaseModel() { return Context.Location; }
        protected ILocation GetErrorInfo() { return Context.Location; }
        protected ILocation GetModelInfo() { return Context.Location; }
        protected ILocation GetNextId() { return Context.Location; }
        protected ILocation GetModelCache() { return Context.Location; }
        protected ILocation GetConnectionContext() { return Context.Location; }
        protected ILocation CreateDbObject() { return Context.Location; }
        protected ILocation GetModelRetriever() { return Context.Location; }
        protected ILocation GetParentModel() { return Context.Location; }
        protected ILocation GetServerVersion() { return Context.Location; }

        #endregion

        #region Server versions

        private int Version
        {
            get { return Context.ServerInfo.ServerVersionNumber; }
        }

        protected bool IsSqlAzure()
        {
            return (bool)Context.ServerInfo.GetProperty("IsSqlAzure");
        }

        protected bool IsAzure() { return IsSqlAzure(); }
        protected bool IsAzureDatabase() { return IsSqlAzure(); }
        protected bool IsUnsupportedServer() { return IsSqlAzure(); }
        protected bool IsUsePrincipals() { return IsSqlAzure(); }

        protected bool IsSqlServer2000() { return Version < 9000000; }

        protected bool IsCatalogViewsSupported() { return Version >= 9000000; }
        protected bool IsAtLeastSqlServer2005() { return Version >= 9000000; }
        protected bool IsSql2005OrLater() { return Version >= 9000000; }
        protected bool IsServer2005OrGreater() { return Version >= 9000000; }
        protected bool IsServer2005OrLater() { return Version >= 9000000; }
        protected bool IsServer2005OrHigher() { return Version >= 9000000; }
        protected bool IsSQLServer2005OrHigher() { return Version >= 9000000; }
        protected bool IsSqlServer2005() { return Version >= 9000000; }
        protected bool IsSqlServer2005OrGreater() { return Version >= 9000000; }
        protected bool IsSqlServer2005OrLater() { return Version >= 9000000; }
        protected bool Is2005AndNewer() { return Version >= 9000000; }
        protected bool IsServerVersionSupported() { return Version >= 9000000; }
        protected bool IsSupported() { return Version >= 9000000; }

        protected bool IsSqlServer2008() { return Version >= 10000000; }
        protected bool IsSql2008OrLater() { return Version >= 10000000; }
        protected bool IsServer2008OrGreater() { return Version >= 10000000; }
        protected bool IsServer2008OrHigher() { return Version >= 10000000; }
        protected bool IsSqlServer2008OrLater() { return Version >= 10000000; }
        protected bool IsAtLeastSqlServer2008() { return Version >= 10000000; }
        protected bool IsKeyCompressionSupported() { return Version >= 10000000; }
        protected bool IsValidServer() { return Version >= 10000000; }

        protected bool IsSqlServer2008R2OrGreater() { return Version >= 10500000; }

        protected bool IsSqlServer2012() { return Version >= 11000000; }
        protected bool IsSql2012OrLater() { return Version >= 11000000; }
        protected bool IsSqlServer2012OrLater() { return Version >= 11000000; }
        protected bool IsSQLServer2012OrHigher() { return Version >= 11000000; }

        protected bool IsSqlServer2014OrGreater() { return Version >= 12000000; }
        protected bool IsAtLeastSqlServer2014() { return Version >= 12000000; }

        #endregion

        #region Query templates

        /// <summary>
        /// The query with the #if(..)# lines of the variables given kept or dropped; {0} is left
        /// for string.Format.
        /// </summary>
        protected string GetQuery(string sql, KeyValuePair<string, object>[] variables)
        {
            return QueryHelper.Preprocess(sql, variables);
        }

        protected string ProcessQueryTemplate(string sql, KeyValuePair<string, object>[] variables) { return GetQuery(sql, variables); }
        protected string NamedStringFormat(string sql, KeyValuePair<string, object>[] variables) { return GetQuery(sql, variables); }
        protected string FormatNamedQuery(string sql, params KeyValuePair<string, object>[] variables) { return GetQuery(sql, variables); }
        protected string ReplaceParameters(string sql, KeyValuePair<string, object>[] variables) { return GetQuery(sql, variables); }
        protected string ParseOption(string sql, KeyValuePair<string, object>[] variables) { return GetQuery(sql, variables); }
        protected string Parameterized(string sql, params KeyValuePair<string, object>[] variables) { return GetQuery(sql, variables); }
        protected string PreprocessQuery(string sql, KeyValuePair<string, object>[] variables) { return GetQuery(sql, variables); }

        private KeyValuePair<string, object> Variable(string name)
        {
            return QueryHelper.GetVariables(Context.ServerInfo).First(v => v.Key == name);
        }

        protected KeyValuePair<string, object> Is2005Parameter() { return Variable("is_2005"); }
        protected KeyValuePair<string, object> Is2008Parameter() { return Variable("is_2008"); }
        protected KeyValuePair<string, object> Is2012Parameter() { return Variable("is_2012"); }
        protected KeyValuePair<string, object> Is2014Parameter() { return Variable("is_2014"); }
        protected KeyValuePair<string, object> IsAzureParameter() { return Variable("is_azure"); }
        protected KeyValuePair<string, object> IsBackupParameter() { return Variable("is_backup"); }
        protected KeyValuePair<string, object> Sql2008TemplateParameter() { return Variable("is_2008"); }
        protected KeyValuePair<string, object> Sql2012TemplateParameter() { return Variable("is_2012"); }
        protected KeyValuePair<string, object> AzureTemplateParameter() { return Variable("is_azure"); }
        protected KeyValuePair<string, object> BackupTemplateParameter() { return Variable("is_backup"); }
        protected KeyValuePair<string, object> IncludeIs2008() { return Variable("is_2008"); }
        protected KeyValuePair<string, object> IncludeIs2014() { return Variable("is_2014"); }
        protected KeyValuePair<string, object> IncludeIsBackup() { return Variable("is_backup"); }
        protected KeyValuePair<string, object> Is2008Variable() { return Variable("is_2008"); }
        protected KeyValuePair<string, object> Is2008R2Variable() { return Variable("is_2008R2"); }
        protected KeyValuePair<string, object> Is2014Variable() { return Variable("is_2014"); }
        protected KeyValuePair<string, object> GetServerVersionOption() { return Variable("is_2008"); }

        #endregion

        #region Object type codes

        /// <summary>
        /// The quoted type codes of the type's kinds for an IN list, e.g. 'U','V'.
        /// </summary>
        public static string GetObjectTypeCodes(DbObjectType type)
        {
            return string.Join(",", TypeCodes.Where(c => type.Contains(c.Key)).SelectMany(c => c.Value).Distinct().Select(c => "'" + c + "'"));
        }

        public static string GetSysTypes(DbObjectType type) { return GetObjectTypeCodes(type); }
        public static string ConstructTSQLDbTypeList(DbObjectType type) { return GetObjectTypeCodes(type); }
        public static string GetTypeString(DbObjectType type) { return GetObjectTypeCodes(type); }
        protected string ConvertDbObjectType(DbObjectType type) { return GetObjectTypeCodes(type); }
        protected string GetSqlInString(DbObjectType type) { return GetObjectTypeCodes(type); }

        /// <summary>
        /// The kind of a type code (trimmed first when trim is set); Unknown for a code of no
        /// kind. D stands for both a default constraint and a default.
        /// </summary>
        public static DbObjectType ToDbObjectType(string code, bool trim)
        {
            if (trim && code != null)
            {
                code = code.Trim();
            }
            DbObjectType type = DbObjectType.Unknown;
            foreach (KeyValuePair<DbObjectType, string[]> kind in TypeCodes.Where(c => c.Value.Contains(code)))
            {
                type = type | kind.Key;
            }
            return type;
        }

        public static DbObjectType ConvertToDbObjectType(string code, bool trim) { return ToDbObjectType(code, trim); }
        public static DbObjectType ParseSysType(string code, bool trim) { return ToDbObjectType(code, trim); }

        /// <summary>
        /// The kind of a database principal from its type code: R role, A application role,
        /// any other a user.
        /// </summary>
        public static DbObjectType GetPrincipalType(string code)
        {
            switch ((code ?? string.Empty).Trim())
            {
                case "R":
                    return DbObjectType.DatabaseRole;
                case "A":
                    return DbObjectType.ApplicationRole;
                default:
                    return DbObjectType.User;
            }
        }

        public static TriggerOrder CreateTriggerOrder(IDataReader reader, string firstColumn, string lastColumn)
        {
            if (reader.Get(firstColumn, false))
            {
                return TriggerOrder.First;
            }
            return reader.Get(lastColumn, false) ? TriggerOrder.Last : TriggerOrder.None;
        }

        #endregion

        #region Models

        /// <summary>
        /// Hands the read model to the context, which puts it under its parent (the model of its
        /// ParentUID or Parent reference, else the model being filled); the parent type the
        /// callers name is not needed for that.
        /// </summary>
        protected void AddModel(IDbObjectModel model, DbObjectType parentType)
        {
            Context.AddModel(this, model);
        }

        protected void AddDocumentation(IDbObjectModel model, DbObjectType parentType) { AddModel(model, parentType); }
        protected void AddExtendedProperty(IDbObjectModel model, DbObjectType parentType) { AddModel(model, parentType); }
        protected void AddToCollection(IDbObjectModel model, DbObjectType parentType) { AddModel(model, parentType); }
        protected void AddRef(IDbObjectModel model, DbObjectType parentType) { AddModel(model, parentType); }
        protected void AddDatabaseModel(IDbObjectModel model, DbObjectType parentType) { AddModel(model, parentType); }
        protected void AddToParent(IDbObjectModel model, DbObjectType parentType) { AddModel(model, parentType); }
        protected void Read(IDbObjectModel model, DbObjectType parentType) { AddModel(model, parentType); }
        protected void Read(IDbObjectModel model) { AddModel(model, null); }
        protected void SetModel(IDbObjectModel model) { AddModel(model, null); }

        /// <summary>
        /// An extended property from the columns name, property_value (string_value, when the
        /// query gives one, for numbers kept as text).
        /// </summary>
        protected SqlExtendedPropertyModel ReadExtendedProperty(IDataReader reader)
        {
            SqlExtendedPropertyModel property = new SqlExtendedPropertyModel(new ObjectModelName(Context.NameConverter), GetLocation());
            property.Name = reader.GetString(reader.GetOrdinal("name"));
            property.Value = reader.Get<object>("string_value", null) ?? reader.Get<object>("property_value", null);
            return property;
        }

        protected SqlExtendedPropertyModel CreateExtendedProperty(IDataReader reader) { return ReadExtendedProperty(reader); }
        protected SqlExtendedPropertyModel GetExtendedPropertyDescriptor(IDataReader reader) { return ReadExtendedProperty(reader); }
        protected SqlExtendedPropertyModel ReadCommon(IDataReader reader) { return ReadExtendedProperty(reader); }
        protected SqlExtendedPropertyModel ReadModel(IDataReader reader) { return ReadExtendedProperty(reader); }
        protected SqlExtendedPropertyModel CreateModel(IDataReader reader) { return ReadExtendedProperty(reader); }

        /// <summary>
        /// The trigger's name, dates, options, execution context, CLR entry point and text (kept
        /// in the cache unless the trigger is encrypted).
        /// </summary>
        protected void FillTriggerModel(SqlTriggerModel model, IDataReader reader, ITextCache cache)
        {
            model.Name = reader.GetString(reader.GetOrdinal("trigger_name"));
            model.CreateDate = reader.Get("create_date", DateTime.MinValue);
            model.ModifyDate = reader.Get("modify_date", DateTime.MinValue);
            model.IsEncrypted = reader.Get("encrypted", false);
            model.AnsiQuotes = reader.Get("uses_quoted_identifier", true);
            model.AnsiNulls = reader.Get("uses_ansi_nulls", true);
            model.Enabled = !reader.Get("is_disabled", false);
            model.IsNotForReplication = reader.Get("is_not_for_replication", false);
            model.ExecutionTime = reader.Get("is_instead_of_trigger", false) ? "INSTEAD OF" : "AFTER";
            model.ExecuteAs = reader.Get("execute_as_principal_id", 0) == -2 ? "OWNER" : reader.Get<string>("execute_as", null);
            string assembly = reader.Get<string>("assembly_name", null);
            if (!string.IsNullOrEmpty(assembly))
            {
                model.AddReference(CreateReference(assembly, DbObjectType.Assembly, "Assembly"));
                model.EntityName = new List<string> { reader.Get("assembly_class", string.Empty), reader.Get("assembly_method", string.Empty) };
            }
            string definition = reader.Get<string>("trigger_definition", null);
            if (definition != null)
            {
                model.SetCachedString(2, definition, cache);
            }
        }

        protected void FillBoundObjectModel(SqlDefaultModel model, string expression)
        {
            model.Expression = expression;
        }

        protected void SetDefinition(SqlRuleModel model, string expression)
        {
            model.Expression = expression;
        }

        /// <summary>
        /// A null schema name leaves the principal without a default schema.
        /// </summary>
        protected void SetDefaultSchema(SqlPrincipalModel model, string schemaName)
        {
            model.DefaultSchema = schemaName == null ? null : CreateReference(schemaName, DbObjectType.Schema, "DefaultSchema");
        }

        #endregion

        #region References

        /// <summary>
        /// A reference to the object of the name and type, in the role given, under the parent
        /// reference given.
        /// </summary>
        private IDbObjectReference Reference(string name, DbObjectType type, string role, IDbObjectReference parent)
        {
            return new DbObjectReference { Name = name, Type = type, Description = role, Parent = parent, Location = Context.Location };
        }

        private IDbObjectReference SchemaReference(string schemaName, string name, DbObjectType type, string role)
        {
            return Reference(name, type, role, Reference(schemaName, DbObjectType.Schema, null, null));
        }

        private IDbObjectReference ChildReference(string schemaName, string parentName, string name, DbObjectType type, string role)
        {
            return Reference(name, type, role, SchemaReference(schemaName, parentName, DbObjectType.SchemaLevelObjects, null));
        }

        protected IDbObjectReference CreateReference(string name, DbObjectType type) { return Reference(name, type, null, null); }
        protected IDbObjectReference CreateReference(string name, DbObjectType type, string role) { return Reference(name, type, role, null); }
        protected IDbObjectReference CreateReference(string schemaName, string name, DbObjectType type) { return SchemaReference(schemaName, name, type, null); }
        protected IDbObjectReference CreateReference(string schemaName, string name, DbObjectType type, string role) { return SchemaReference(schemaName, name, type, role); }
        protected IDbObjectReference CreateReference(string name, DbObjectType type, string role, ILocation location) { return Reference(name, type, role, null); }
        protected IDbObjectReference CreateReference(string schemaName, string parentName, string name, DbObjectType type, string role) { return ChildReference(schemaName, parentName, name, type, role); }
        protected IDbObjectReference CreateLocatedReference(string name, DbObjectType type, string role, ILocation location) { return Reference(name, type, role, null); }
        protected IDbObjectReference CreateReferenceName(string name, DbObjectType type, string role, ILocation location) { return Reference(name, type, role, null); }
        protected IDbObjectReference CreateModelName(string name, DbObjectType type, string role) { return Reference(name, type, role, null); }
        protected IDbObjectReference CreateDbObjectReference(string name, DbObjectType type, string role) { return Reference(name, type, role, null); }
        protected IDbObjectReference GetDbObjectReference(string name, DbObjectType type, string role) { return Reference(name, type, role, null); }
        protected IDbObjectReference GetReference(string name, DbObjectType type, string role) { return Reference(name, type, role, null); }
        protected IDbObjectReference GetDbObject(string name, DbObjectType type, string role) { return Reference(name, type, role, null); }
        protected IDbObjectReference GetOrAdd(string name, DbObjectType type, string role) { return Reference(name, type, role, null); }
        protected IDbObjectReference ResolveReference(string name, DbObjectType type, string role) { return Reference(name, type, role, null); }
        protected IDbObjectReference GetObjectReference(string name, DbObjectType type, string role) { return Reference(name, type, role, null); }
        protected IDbObjectReference GetObjectReference(string schemaName, string name, DbObjectType type, string role) { return SchemaReference(schemaName, name, type, role); }
        protected IDbObjectReference GetObjectReference(string schemaName, string parentName, string name, DbObjectType type, string role) { return ChildReference(schemaName, parentName, name, type, role); }
        protected IDbObjectReference GetDbObject(string schemaName, string name, DbObjectType type, string role) { return SchemaReference(schemaName, name, type, role); }
        protected IDbObjectReference GetShortReference(string schemaName, string name, DbObjectType type, string role) { return SchemaReference(schemaName, name, type, role); }
        protected IDbObjectReference CreateSchemaObjectName(string schemaName, string name, DbObjectType type, string role) { return SchemaReference(schemaName, name, type, role); }
        protected IDbObjectReference FindSchemaObject(string schemaName, string name, DbObjectType type, string role) { return SchemaReference(schemaName, name, type, role); }
        protected IDbObjectReference GetModelReference(string schemaName, string name, DbObjectType type, string role) { return SchemaReference(schemaName, name, type, role); }
        protected IDbObjectReference GetReferenceUID(string schemaName, string name, DbObjectType type, string role) { return SchemaReference(schemaName, name, type, role); }
        protected IDbObjectReference GetParent(string schemaName, string parentName, string name, DbObjectType type, string role) { return ChildReference(schemaName, parentName, name, type, role); }
        protected IDbObjectReference CreateChildName(string schemaName, string parentName, string name, DbObjectType type, string role) { return ChildReference(schemaName, parentName, name, type, role); }

        /// <summary>
        /// A reference to the object the column names; null when the column is NULL or empty.
        /// </summary>
        protected IDbObjectReference GetDependencyRef(DbObjectType type, string role, IDataReader reader, string column)
        {
            string name = reader.Get<string>(column, null);
            return string.IsNullOrEmpty(name) ? null : Reference(name, type, role, null);
        }

        protected IDbObjectReference ReadIndexPhysicalRelation(DbObjectType type, string role, IDataReader reader, string column) { return GetDependencyRef(type, role, reader, column); }

        protected void AddRef(IDbObjectModel model, string name, DbObjectType type, string role)
        {
            model.AddReference(Reference(name, type, role, null));
        }

        protected void AddRef(IDbObjectModel model, DbObjectType type, string role, IDataReader reader, string column)
        {
            model.AddReference(GetDependencyRef(type, role, reader, column));
        }

        protected void AddReference(IDbObjectModel model, DbObjectType type, string role, IDataReader reader, string column) { AddRef(model, type, role, reader, column); }
        protected void AddReferenceUID(IDbObjectModel model, string name, DbObjectType type, string role) { AddRef(model, name, type, role); }

        /// <summary>
        /// The data type of a column, parameter or sequence from the columns type_name (or the
        /// one given), type_schema_name, is_user_defined, type_length, type_precision and
        /// type_scale; with xml, also the XML schema collection of an xml type.
        /// </summary>
        protected IDbObjectReference GetDataType(IDataReader reader, string column, bool xml)
        {
            string name = reader.GetString(reader.GetOrdinal(column));
            string schemaName = reader.Get<string>("type_schema_name", null);
            SqlDataTypeModel type = reader.Get("is_user_defined", false)
                ? new SqlAliasDataTypeModel(new ObjectModelName(Context.NameConverter), GetLocation())
                : new SqlDataTypeModel(new ObjectModelName(Context.NameConverter), GetLocation());
            if (type is SqlAliasDataTypeModel && schemaName != null)
            {
                type.ModelName.Parts.Add("schema", schemaName);
            }
            type.ModelName.Parts.Add("name", name);
            type.Length = reader.Get("type_length", 0);
            type.Precision = reader.Get("type_precision", 0);
            type.Scale = reader.Get("type_scale", 0);
            if (xml)
            {
                type.IsXmlDocument = reader.Get("is_xml_document", false);
                string collection = reader.Get<string>("xml_schema_collection", null);
                if (!string.IsNullOrEmpty(collection))
                {
                    type.XmlSchemaCollection = SchemaReference(reader.Get<string>("xml_schema_collection_schema", null), collection, DbObjectType.XmlSchemaCollection, null);
                }
            }
            IDbObjectReference reference = type is SqlAliasDataTypeModel && schemaName != null
                ? SchemaReference(schemaName, name, DbObjectType.UserDataType, "DataType")
                : Reference(name, DbObjectType.UserDataType, "DataType", null);
            reference.Object = type;
            return reference;
        }

        protected IDbObjectReference GetType(IDataReader reader, string column, bool xml) { return GetDataType(reader, column, xml); }
        protected IDbObjectReference GetTableTypeReference(IDataReader reader, string column, bool xml) { return GetDataType(reader, column, xml); }
        protected IDbObjectReference GetReference(IDataReader reader, string column, bool xml) { return GetDataType(reader, column, xml); }

        #endregion
    }
}
