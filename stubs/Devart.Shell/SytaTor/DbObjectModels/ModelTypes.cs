// Stand-ins for the product family's object model bases (objects with source text, tables,
// indexes, keys, triggers) and the SQL Server value types the models hold.
using System;
using System.Collections.Generic;
using System.Linq;
using Devart.SytaTor.DbObjectModels.SqlServer;

namespace Devart.SytaTor.DbObjectModels
{
	/// <summary>
	/// An object defined by source text (view, routine, trigger, default, rule).
	/// </summary>
	public abstract class SourceObjectModel : DbObjectModel
	{
		protected SourceObjectModel(ObjectModelName name, ILocation location, DbObjectType type)
			: base(name, location, type)
		{
		}
	}

	public abstract class TableModel : DbObjectModel
	{
		protected TableModel(ObjectModelName name, ILocation location, DbObjectType type)
			: base(name, location, type)
		{
		}

		public IList<IColumnModel> Columns
		{
			get { return Members.GetMembersOfType(DbObjectType.Column).OfType<IColumnModel>().ToList(); }
		}

		public IList<IIndexModel> Indexes
		{
			get { return Members.GetMembersOfType(DbObjectType.Index).OfType<IIndexModel>().ToList(); }
		}

		public IDbObjectModel PrimaryKey
		{
			get { return Members.GetMembersOfType(DbObjectType.UniqueKey).OfType<UniqueKeyModel>().FirstOrDefault(k => k.IsPrimary); }
		}
	}

	public abstract class IndexModel : DbObjectModel, IIndexModel
	{
		protected IndexModel(ObjectModelName name, ILocation location, DbObjectType type)
			: base(name, location, type)
		{
		}

		/// <summary>
		/// The references to the key columns, in key order (the included columns are not keys).
		/// </summary>
		public IList<IDbObjectReference> Columns
		{
			get { return References.Where(r => r.Description == "IndexColumn").ToList(); }
		}
	}

	public abstract class TriggerModel : SourceObjectModel
	{
		protected TriggerModel(ObjectModelName name, ILocation location, DbObjectType type)
			: base(name, location, type)
		{
		}
	}

	public abstract class UniqueKeyModel : DbObjectModel
	{
		protected UniqueKeyModel(ObjectModelName name, ILocation location, DbObjectType type)
			: base(name, location, type)
		{
		}

		public bool IsPrimary { get; set; }

		/// <summary>
		/// The key's columns: those of the index that enforces it.
		/// </summary>
		public IList<IDbObjectReference> Columns
		{
			get
			{
				IIndexModel index = GetReference("Key_RelatedIndex")?.Object as IIndexModel;
				return index != null ? index.Columns : References.Where(r => r.Type == DbObjectType.Column).ToList();
			}
		}
	}

	public abstract class ForeignKeyModel : DbObjectModel
	{
		protected ForeignKeyModel(ObjectModelName name, ILocation location, DbObjectType type)
			: base(name, location, type)
		{
		}

		public IDbObjectReference TargetTable
		{
			get { return GetReference("FK_ReferencedTable"); }
		}

		/// <summary>
		/// The key's own columns (those that reference the target table's columns).
		/// </summary>
		public IList<IDbObjectReference> GetOwnColumns()
		{
			return References.Where(r => r.Description == "FK_ReferencesColumn").ToList();
		}
	}

	public interface IColumnModel : IDbObjectModel
	{
		string Collation { get; }
	}

	public interface IIndexModel : IDbObjectModel
	{
		IList<IDbObjectReference> Columns { get; }
	}

	/// <summary>
	/// An object kept on a filegroup or partition scheme.
	/// </summary>
	public interface IDataStorageModel
	{
		IDbObjectReference Storage { get; set; }
		bool IsDefaultFileGroup { get; set; }
		IDbObjectReference PartitionColumn { get; set; }
	}
}

namespace Devart.SytaTor.DbObjectModels.SqlServer
{
	public interface ISqlAuthorizableModel
	{
		IDbObjectReference Owner { get; set; }
	}

	public interface IClrObjectModel
	{
	}

	public enum SqlModelPropertyKind : byte
	{
		Nulls = 129,
		MaxLength = 130
	}

	public sealed class SqlSearchProperty
	{
		public string Name { get; set; }
		public string Description { get; set; }
		public int IntId { get; set; }
		public Guid SetGuid { get; set; }
	}

	public sealed class AssemblyFile
	{
		public string FileName { get; set; }
		public byte[] BinarySource { get; set; }
	}

	public enum CryptoSpec
	{
		Password,
		FromFile
	}

	/// <summary>
	/// A certificate or key that signs or encrypts, and how its private key is given.
	/// </summary>
	public sealed class CryptoSpecItem
	{
		public IDbObjectReference Encryptor { get; set; }
		public CryptoSpec Specification { get; set; }
	}

	/// <summary>
	/// Message validation: none, empty, well-formed XML, valid against a schema collection (W).
	/// </summary>
	public enum MessageValidationType
	{
		N,
		E,
		XML,
		W
	}

	public enum SendByType
	{
		Initiator,
		Target,
		Any
	}

	public enum AsymmetricAlgorithm
	{
		Unknown,
		RSA512,
		RSA1024,
		RSA2048
	}

	public enum SymmetricAlgorithm
	{
		DES,
		TripleDES,
		TripleDES3Key,
		RC2,
		RC4,
		RC4_128,
		DESX,
		Aes128,
		Aes192,
		Aes256
	}

	public enum PrivateKeyEncryptionType
	{
		NoPrivateKey,
		MasterKey,
		Password,
		ServiceMasterKey
	}

	public enum PartitionSide
	{
		Left,
		Right
	}

	public enum SqlDbFileGroupType
	{
		DataFilegroup,
		FileStreamDataFilegroup,
		MemoryOptimizedDataFilegroup
	}

	/// <summary>
	/// The server's "filestream access level" setting.
	/// </summary>
	public enum FilestreamAccessLevel
	{
		Disabled,
		TransactSqlAccess,
		FullAccess
	}

	/// <summary>
	/// The full-text service's upgrade_option.
	/// </summary>
	public enum FullTextUpgrade
	{
		Rebuild,
		Reset,
		Import
	}

	public enum TriggerOrder
	{
		None,
		First,
		Last
	}

	/// <summary>
	/// The events a trigger fires on, shown as "INSERT, UPDATE".
	/// </summary>
	public class TriggerEvent
	{
		protected TriggerEvent(IEnumerable<string> names)
		{
			Names = names.Distinct().ToList();
		}

		public IList<string> Names { get; private set; }

		public override string ToString()
		{
			return string.Join(", ", Names);
		}
	}

	/// <summary>
	/// One or more trigger events (INSERT, UPDATE, DELETE or a DDL event such as CREATE_TABLE),
	/// combined with |.
	/// </summary>
	public sealed class SqlTriggerEvent : TriggerEvent, IEquatable<SqlTriggerEvent>
	{
		public static readonly SqlTriggerEvent Insert = new SqlTriggerEvent(new[] { "INSERT" });
		public static readonly SqlTriggerEvent Update = new SqlTriggerEvent(new[] { "UPDATE" });
		public static readonly SqlTriggerEvent Delete = new SqlTriggerEvent(new[] { "DELETE" });

		private SqlTriggerEvent(IEnumerable<string> names)
			: base(names)
		{
		}

		public static SqlTriggerEvent FromString(string name)
		{
			return new SqlTriggerEvent(new[] { name.Trim().ToUpperInvariant() });
		}

		public static SqlTriggerEvent operator |(SqlTriggerEvent a, SqlTriggerEvent b)
		{
			if (ReferenceEquals(a, null))
				return b;
			return ReferenceEquals(b, null) ? a : new SqlTriggerEvent(a.Names.Concat(b.Names));
		}

		public bool Equals(SqlTriggerEvent other)
		{
			return !ReferenceEquals(other, null) && Names.Count == other.Names.Count && !Names.Except(other.Names).Any();
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as SqlTriggerEvent);
		}

		public override int GetHashCode()
		{
			return Names.Aggregate(0, (hash, name) => hash ^ name.GetHashCode());
		}
	}

	public partial class SqlTableModel
	{
		public IDbObjectReference FileGroup
		{
			get { return Storage != null && Storage.Type == DbObjectType.FileGroup ? Storage : null; }
		}

		public IDbObjectReference PartitionScheme
		{
			get { return Storage != null && Storage.Type == DbObjectType.PartitionScheme ? Storage : null; }
		}

		/// <summary>
		/// The DML triggers of the schema that fire on this table.
		/// </summary>
		public IList<IDbObjectModel> Triggers
		{
			get { return TargetingTriggers(this); }
		}

		internal static IList<IDbObjectModel> TargetingTriggers(IDbObjectModel target)
		{
			IDbObjectModel schema = target.Parent?.Object;
			if (schema == null)
				return new List<IDbObjectModel>();
			return schema.Members.GetMembersOfType(DbObjectType.Trigger).OfType<SqlTriggerModel>().Where(t => t.Target != null && t.Target.Object == target).ToList<IDbObjectModel>();
		}
	}

	public partial class SqlViewModel
	{
		public IList<IDbObjectModel> Columns
		{
			get { return Members.GetMembersOfType(DbObjectType.Column); }
		}

		public IList<IDbObjectModel> Triggers
		{
			get { return SqlTableModel.TargetingTriggers(this); }
		}
	}

	public partial class SqlColumnModel
	{
		public IDbObjectReference DataType
		{
			get { return GetReference("DataType"); }
			set { SetReference("DataType", value); }
		}
	}

	public partial class SqlSequenceModel
	{
		public IDbObjectReference DataType
		{
			get { return GetReference("DataType"); }
			set { SetReference("DataType", value); }
		}
	}

	public partial class SqlParameterModel
	{
		public IDbObjectReference DataType
		{
			get { return GetReference("DataType"); }
		}
	}

	public partial class SqlPartitionFunctionModel
	{
		public IDbObjectReference DataType
		{
			get { return GetReference("DataType"); }
		}
	}

	public partial class SqlCheckConstraintModel
	{
		public IList<IDbObjectReference> Columns
		{
			get { return References.Where(r => r.Type == DbObjectType.Column).ToList(); }
		}
	}

	public partial class SqlStatisticsModel
	{
		public IList<IDbObjectReference> Columns
		{
			get { return References.Where(r => r.Type == DbObjectType.Column).ToList(); }
		}
	}

	public partial class SqlRelationalIndexModel
	{
		public IDbObjectReference RelatedKey
		{
			get { return GetReference("Index_RelatedKey"); }
		}
	}

	public partial class SqlProcedureModel
	{
		public IDbObjectReference Assembly
		{
			get { return GetReference("Assembly"); }
		}
	}

	public partial class SqlFunctionModel
	{
		public IDbObjectReference Assembly
		{
			get { return GetReference("Assembly"); }
		}
	}

	public partial class SqlTriggerModel
	{
		public IDbObjectReference Assembly
		{
			get { return GetReference("Assembly"); }
		}
	}

	public partial class SqlServiceModel
	{
		public IDbObjectReference Queue
		{
			get { return GetReference("Queue"); }
		}

		public IList<IDbObjectReference> Contracts
		{
			get { return References.Where(r => r.Type == DbObjectType.Contract).ToList(); }
		}
	}

	public partial class SqlContractModel
	{
		public IList<IDbObjectReference> Messages
		{
			get { return References.Where(r => r.Type == DbObjectType.MessageType).ToList(); }
		}
	}

	public partial class SqlBrokerPriorityModel
	{
		public IDbObjectReference Contract
		{
			get { return GetReference("Contract"); }
		}

		public IDbObjectReference LocalService
		{
			get { return GetReference("Service"); }
		}
	}

	public partial class SqlQueueModel
	{
		public IDbObjectReference Filegroup
		{
			get { return GetReference("Storage"); }
		}

		public IDbObjectReference Procedure
		{
			get { return GetReference("TargetProcedure"); }
		}
	}

	public partial class SqlRemoteServiceBindingModel
	{
		public IDbObjectReference User
		{
			get { return GetReference("User"); }
		}
	}

	public partial class SqlMessageTypeModel
	{
		public IDbObjectReference ValidationSchema
		{
			get { return GetReference("ValidationSchema"); }
		}
	}

	public partial class SqlPrincipalModel
	{
		/// <summary>
		/// The permissions of the database granted to, or denied to, this principal.
		/// </summary>
		public IEnumerable<IDbObjectModel> Permissions
		{
			get
			{
				IDbObjectModel database = Parent?.Object;
				if (database == null)
					return Enumerable.Empty<IDbObjectModel>();
				return database.Members.GetMembersOfType(DbObjectType.Permission).OfType<SqlPermissionModel>().Where(p => p.Grantee != null && p.Grantee.Object == this).ToList<IDbObjectModel>();
			}
		}
	}

	public partial class SqlAsymmetricKeyModel
	{
		/// <summary>
		/// The private key's protection from its code: NA none, MK master key, PW password, SK
		/// service master key.
		/// </summary>
		public static PrivateKeyEncryptionType GetEncryptionTypeFromString(string code)
		{
			switch ((code ?? string.Empty).Trim())
			{
				case "MK":
					return PrivateKeyEncryptionType.MasterKey;
				case "PW":
					return PrivateKeyEncryptionType.Password;
				case "SK":
					return PrivateKeyEncryptionType.ServiceMasterKey;
				default:
					return PrivateKeyEncryptionType.NoPrivateKey;
			}
		}
	}

	/// <summary>
	/// A size with its unit, e.g. 8192 KB.
	/// </summary>
	public struct UnitByte
	{
		public UnitByte(long value, string unit)
		{
			Value = value;
			Unit = unit;
		}

		public long Value { get; private set; }
		public string Unit { get; private set; }
	}

	public enum FileType
	{
		ROWS,
		LOG
	}

	public enum RestrictAccess
	{
		Multi,
		Single,
		Restricted
	}
}
