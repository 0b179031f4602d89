// Stand-in for the product family's schema comparison and dependency libraries: the object made
// from a model, the comparison service that scripts an object (here its CREATE script, built
// from the model, or the module text the model holds), its options, and the dependency builder
// that finds what each object uses from its references and its module text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Devart.Shell;
using Devart.SytaTor.Compare;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Repository;

namespace Devart.SytaTor.DbObjects
{
	public interface IDbObjectTransformer
	{
		IDbObject ToDbObjectFromModel(IIocContainer container, IDbObjectModel model, IServerInformation serverInformation);
	}

	/// <summary>
	/// A database object standing for a model: its type name is the SQL Server kind of object
	/// ("Table", "ScalarFunction", "DdlTrigger" for a trigger on the database) and its full name
	/// the model's ("Sales.Customer").
	/// </summary>
	public sealed class ModelDbObject : IDbObject
	{
		public ModelDbObject(IDbObjectModel model)
		{
			Model = model;
		}

		public IDbObjectModel Model { get; private set; }
		public string Name { get { return Model.Name; } }
		public string FullName { get { return Model.FullName; } }
		public string ObjectType
		{
			get
			{
				if (Model.Type == DbObjectType.Function)
					return "ScalarFunction";
				if (Model.Type == DbObjectType.Aggregate)
					return "AggregateFunction";
				if (Model.Type == DbObjectType.UserTableType)
					return "TableType";
				if (Model.Type == DbObjectType.ClrDataType)
					return "ClrType";
				if (Model.Type == DbObjectType.Trigger && Model.Parent != null && Model.Parent.Type == DbObjectType.Database)
					return "DdlTrigger";
				return DbObjectType.ToString(Model.Type, true);
			}
		}
		public IDataConnectionSupport ConnectionSupport { get { return null; } }

		public override bool Equals(object obj)
		{
			ModelDbObject other = obj as ModelDbObject;
			return other != null && other.Model == Model;
		}

		public override int GetHashCode()
		{
			return Model.GetHashCode();
		}
	}

	internal sealed class DbObjectTransformer : IDbObjectTransformer
	{
		public IDbObject ToDbObjectFromModel(IIocContainer container, IDbObjectModel model, IServerInformation serverInformation)
		{
			return new ModelDbObject(model);
		}
	}
}

namespace Devart.SytaTor.Compare
{
	using Devart.SytaTor.DbObjects;

	/// <summary>
	/// Registers the comparison services, the dependency builder under "Database".
	/// </summary>
	public sealed class CompareRegistration : IIocModuleRegistration
	{
		public void Register(IIocContainerBuilder builder)
		{
			builder.Register<DbObjectTransformer, IDbObjectTransformer>();
			builder.Register<ComparisonService, IComparisonService>();
			builder.Register<SchemaComparisonOptions, ISchemaComparisonOptions>();
			builder.Register<DependencyBuilder, IDependencyBuilder>("Database");
		}
	}

	public interface ISchemaComparisonOptions
	{
		void SetValue(string name, object value);
	}

	public interface IComparisonService
	{
		IIocContainer Container { get; }

		/// <summary>
		/// The script that turns target into source; with no target, the script that creates source.
		/// </summary>
		string GetAlterScript(IDbObject source, IDbObject target, ISchemaComparisonOptions options, bool pureScript, bool includeDrop, bool includeDependencies);
	}

	public sealed class DependencyInfo
	{
		public IDbObject DependsOn { get; set; }
	}

	public interface IDependencyBuilder
	{
		bool UpdateStatusBar { get; set; }
		void Initialize(string[] databases, IDictionary<string, IList<IDbObject>> objects, IDataConnectionSupport connectionSupport, IServerInformation serverInformation, IProgress progress, IErrorHandler errorHandler);

		/// <summary>
		/// For each object that uses others, what it uses.
		/// </summary>
		IDictionary<IDbObject, IList<DependencyInfo>> BuildDependencies();
	}

	/// <summary>
	/// Not kept: the scripts made here are the objects' own definitions, as the options ask.
	/// </summary>
	internal sealed class SchemaComparisonOptions : ISchemaComparisonOptions
	{
		public void SetValue(string name, object value)
		{
		}
	}

	/// <summary>
	/// Creates objects only: the module text the model holds, else a CREATE statement made from
	/// the model.
	/// </summary>
	internal sealed class ComparisonService : IComparisonService
	{
		private const byte ModuleTextKey = 2;

		public ComparisonService(IIocContainer container)
		{
			Container = container;
		}

		public IIocContainer Container { get; private set; }

		public string GetAlterScript(IDbObject source, IDbObject target, ISchemaComparisonOptions options, bool pureScript, bool includeDrop, bool includeDependencies)
		{
			if (target != null)
				throw new NotSupportedException("Only creating scripts are made.");
			IDbObjectModel model = ((ModelDbObject)source).Model;
			string text = ModuleText(model);
			if (!string.IsNullOrEmpty(text))
				return text.Trim() + Environment.NewLine + "GO";
			return Create(model) + Environment.NewLine + "GO";
		}

		internal static string ModuleText(IDbObjectModel model)
		{
			DbObjectModel dbModel = model as DbObjectModel;
			return dbModel == null ? null : dbModel.GetCachedString(ModuleTextKey, null);
		}

		private static string Create(IDbObjectModel model)
		{
			string name = Quote(model.FullName);
			TableModel table = model as TableModel;
			if (table != null)
				return CreateTable(table, model is SqlTableTypeModel ? "CREATE TYPE " + name + " AS TABLE" : "CREATE TABLE " + name);
			SqlSchemaModel schema = model as SqlSchemaModel;
			if (schema != null)
				return "CREATE SCHEMA " + name + Owner(model, " AUTHORIZATION ");
			SqlUserModel user = model as SqlUserModel;
			if (user != null)
				return "CREATE USER " + name + (string.IsNullOrEmpty(user.LoginName) ? " WITHOUT LOGIN" : " FOR LOGIN " + Quote(user.LoginName))
					+ (user.DefaultSchema == null ? string.Empty : " WITH DEFAULT_SCHEMA = " + Quote(user.DefaultSchema.Name));
			if (model is SqlDatabaseRoleModel)
				return "CREATE ROLE " + name + Owner(model, " AUTHORIZATION ");
			SqlSynonymModel synonym = model as SqlSynonymModel;
			if (synonym != null && synonym.Target != null)
				return "CREATE SYNONYM " + name + " FOR " + Quote(synonym.Target.Object != null ? synonym.Target.Object.FullName : synonym.Target.Name);
			SqlSequenceModel sequence = model as SqlSequenceModel;
			if (sequence != null)
				return string.Format("CREATE SEQUENCE {0} AS {1} START WITH {2} INCREMENT BY {3} MINVALUE {4} MAXVALUE {5} {6}CYCLE",
					name, TypeText(sequence.DataType), sequence.StartWith, sequence.IncrementBy, sequence.MinValue, sequence.MaxValue, sequence.IsCycle ? string.Empty : "NO ");
			SqlDefaultModel boundObject = model as SqlDefaultModel;
			if (boundObject != null)
				return "CREATE DEFAULT " + name + " AS " + boundObject.Expression;
			SqlRuleModel rule = model as SqlRuleModel;
			if (rule != null)
				return "CREATE RULE " + name + " AS " + rule.Expression;
			SqlDataTypeModel type = model as SqlDataTypeModel;
			if (type != null && type.BaseType != null)
				return "CREATE TYPE " + name + " FROM " + TypeText(type.BaseType, type) + (type.Nullable ? " NULL" : " NOT NULL");
			if (model is SqlDatabaseModel)
				return "CREATE DATABASE " + Quote(model.Name);
			return "CREATE " + DbObjectType.ToString(model.Type, false).ToUpperInvariant() + " " + name + Owner(model, " AUTHORIZATION ");
		}

		private static string CreateTable(TableModel table, string head)
		{
			List<string> lines = new List<string>();
			foreach (SqlColumnModel column in table.Columns.OfType<SqlColumnModel>())
			{
				StringBuilder line = new StringBuilder(Quote(column.Name));
				if (column.IsComputed)
					line.Append(" AS ").Append(column.ComputeExpression).Append(column.IsPersisted ? " PERSISTED" : string.Empty);
				else
				{
					line.Append(' ').Append(TypeText(column.DataType));
					if (column.IsIdentity)
						line.AppendFormat(" IDENTITY ({0}, {1})", column.IdentitySeed ?? 1, column.IdentityIncrement ?? 1);
					line.Append(column.Nullable ? " NULL" : " NOT NULL");
					SqlDefaultConstraintModel constraint = table.Members.GetMembersOfType(DbObjectType.DefaultConstraint).OfType<SqlDefaultConstraintModel>()
						.FirstOrDefault(d => column.DefaultConstraint != null && d.Name == column.DefaultConstraint.Name);
					if (constraint != null)
						line.Append(" CONSTRAINT ").Append(Quote(constraint.Name)).Append(" DEFAULT ").Append(constraint.Expression);
				}
				lines.Add(line.ToString());
			}
			foreach (UniqueKeyModel key in table.Members.GetMembersOfType(DbObjectType.UniqueKey).OfType<UniqueKeyModel>())
				lines.Add("CONSTRAINT " + Quote(key.Name) + (key.IsPrimary ? " PRIMARY KEY" : " UNIQUE") + " (" + Names(key.Columns) + ")");
			foreach (ForeignKeyModel key in table.Members.GetMembersOfType(DbObjectType.ForeignKey).OfType<ForeignKeyModel>())
				lines.Add("CONSTRAINT " + Quote(key.Name) + " FOREIGN KEY (" + Names(key.GetOwnColumns()) + ") REFERENCES "
					+ Quote(key.TargetTable.Object != null ? key.TargetTable.Object.FullName : key.TargetTable.Name)
					+ " (" + Names(key.References.Where(r => r.Description == "FK_ReferencedColumn").ToList()) + ")");
			foreach (SqlCheckConstraintModel check in table.Members.GetMembersOfType(DbObjectType.CheckConstraint).OfType<SqlCheckConstraintModel>())
				lines.Add("CONSTRAINT " + Quote(check.Name) + " CHECK " + check.LogicalExpression);
			StringBuilder script = new StringBuilder(head).AppendLine(" (");
			script.Append("  ").Append(string.Join("," + Environment.NewLine + "  ", lines)).AppendLine().Append(")");
			foreach (SqlIndexModel index in table.Indexes.OfType<SqlIndexModel>().Where(i => !(i is SqlRelationalIndexModel) || ((SqlRelationalIndexModel)i).RelatedKey == null))
				script.AppendLine().AppendLine("GO").AppendFormat("CREATE {0}{1}INDEX {2} ON {3} ({4}){5}", index.IsUnique ? "UNIQUE " : string.Empty,
					index.IsClustered ? "CLUSTERED " : "NONCLUSTERED ", Quote(index.Name), Quote(table.FullName), Names(index.Columns),
					index.GetReference("IncludedColumn") == null ? string.Empty : " INCLUDE (" + Names(index.References.Where(r => r.Description == "IncludedColumn")) + ")");
			return script.ToString();
		}

		/// <summary>
		/// The type's name with its length, or precision and scale, where the type takes them;
		/// the lengths of an alias type come from the alias.
		/// </summary>
		private static string TypeText(IDbObjectReference reference, SqlDataTypeModel sizes = null)
		{
			SqlDataTypeModel type = reference == null ? null : reference.Object as SqlDataTypeModel;
			string name = type != null ? type.Name : reference == null ? "sql_variant" : reference.Name;
			sizes = sizes ?? type;
			if (type != null && type.BaseType != null)
				return Quote(type.FullName);
			if (sizes == null)
				return name;
			switch (name)
			{
				case "char": case "varchar": case "binary": case "varbinary": case "nchar": case "nvarchar":
					return name + "(" + (sizes.Length == -1 ? "max" : sizes.Length.ToString()) + ")";
				case "decimal": case "numeric":
					return string.Format("{0}({1}, {2})", name, sizes.Precision, sizes.Scale);
				default:
					return name;
			}
		}

		private static string Owner(IDbObjectModel model, string prefix)
		{
			IDbObjectReference owner = (model as DbObjectModel)?.Owner;
			return owner == null ? string.Empty : prefix + Quote(owner.Name);
		}

		private static string Names(IEnumerable<IDbObjectReference> references)
		{
			return string.Join(", ", references.Select(r => Quote(r.Name)));
		}

		private static string Quote(string name)
		{
			return string.Join(".", (name ?? string.Empty).Split('.').Select(p => "[" + p.Replace("]", "]]") + "]"));
		}
	}

	/// <summary>
	/// An object uses the objects its model, or a member of it, refers to, and the objects of a
	/// schema whose names its module text holds (with or without the schema, in brackets or
	/// quotes or not; in the case they are written in, so that a table Order is not taken from
	/// ORDER BY).
	/// </summary>
	internal sealed class DependencyBuilder : IDependencyBuilder
	{
		private List<ModelDbObject> objects;

		public bool UpdateStatusBar { get; set; }

		public void Initialize(string[] databases, IDictionary<string, IList<IDbObject>> objects, IDataConnectionSupport connectionSupport, IServerInformation serverInformation, IProgress progress, IErrorHandler errorHandler)
		{
			this.objects = objects.Values.SelectMany(o => o).OfType<ModelDbObject>().ToList();
		}

		public IDictionary<IDbObject, IList<DependencyInfo>> BuildDependencies()
		{
			Dictionary<IDbObjectModel, ModelDbObject> byModel = objects.GroupBy(o => o.Model).ToDictionary(g => g.Key, g => g.First());
			Dictionary<IDbObject, IList<DependencyInfo>> result = new Dictionary<IDbObject, IList<DependencyInfo>>();
			foreach (ModelDbObject item in objects)
			{
				HashSet<ModelDbObject> used = new HashSet<ModelDbObject>();
				foreach (IDbObjectModel part in Parts(item.Model, byModel))
				{
					foreach (IDbObjectReference reference in part.References)
					{
						ModelDbObject target;
						if (reference.Object != null && byModel.TryGetValue(reference.Object, out target))
							used.Add(target);
					}
				}
				string text = ComparisonService.ModuleText(item.Model);
				if (!string.IsNullOrEmpty(text))
					used.UnionWith(objects.Where(o => Names(o.Model, text)));
				used.Remove(item);
				if (used.Count > 0)
					result[item] = used.Select(u => new DependencyInfo { DependsOn = u }).ToList();
			}
			return result;
		}

		/// <summary>
		/// The model and its members, down to those that are objects of their own.
		/// </summary>
		private static IEnumerable<IDbObjectModel> Parts(IDbObjectModel model, Dictionary<IDbObjectModel, ModelDbObject> objects)
		{
			yield return model;
			foreach (IDbObjectModel member in model.Members.Where(m => !objects.ContainsKey(m)))
			{
				foreach (IDbObjectModel part in Parts(member, objects))
					yield return part;
			}
		}

		private static bool Names(IDbObjectModel model, string text)
		{
			if (model.Parent == null || model.Parent.Type != DbObjectType.Schema)
				return false;
			string schema = Part(model.Parent.Name) + @"\s*\.\s*";
			return Regex.IsMatch(text, @"(?<![\w@#$.\]])(" + schema + ")?" + Part(model.Name) + @"(?![\w$\[])");
		}

		private static string Part(string name)
		{
			string plain = Regex.Escape(name);
			return "(?:" + plain + "|\\[" + Regex.Escape(name.Replace("]", "]]")) + "\\]|\"" + plain + "\")";
		}
	}
}
