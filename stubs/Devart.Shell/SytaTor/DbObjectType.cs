// Stand-in for the product family's object type: a kind of database object, or a combination
// of kinds made with | (a parent kind with a child kind, or a group such as SchemaLevelObjects).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Devart.SytaTor
{
	public sealed class DbObjectType : IComparable<DbObjectType>, IEquatable<DbObjectType>
	{
		private static readonly List<KeyValuePair<string, ulong>> names = new List<KeyValuePair<string, ulong>>();
		private static int next;
		private readonly ulong mask;

		private DbObjectType(ulong mask)
		{
			this.mask = mask;
		}

		private static DbObjectType Kind(string name)
		{
			ulong bit = 1UL << next++;
			names.Add(new KeyValuePair<string, ulong>(name, bit));
			return new DbObjectType(bit);
		}

		public static readonly DbObjectType Unknown = new DbObjectType(0);
		public static readonly DbObjectType Server = Kind("Server");
		public static readonly DbObjectType Database = Kind("Database");
		public static readonly DbObjectType Schema = Kind("Schema");
		public static readonly DbObjectType Login = Kind("Login");
		public static readonly DbObjectType ServerRole = Kind("ServerRole");
		public static readonly DbObjectType User = Kind("User");
		public static readonly DbObjectType DatabaseRole = Kind("DatabaseRole");
		public static readonly DbObjectType ApplicationRole = Kind("ApplicationRole");
		public static readonly DbObjectType Table = Kind("Table");
		public static readonly DbObjectType View = Kind("View");
		public static readonly DbObjectType Procedure = Kind("Procedure");
		public static readonly DbObjectType Function = Kind("Function");
		public static readonly DbObjectType TableValuedFunction = Kind("TableValuedFunction");
		public static readonly DbObjectType Aggregate = Kind("Aggregate");
		public static readonly DbObjectType Trigger = Kind("Trigger");
		public static readonly DbObjectType Column = Kind("Column");
		public static readonly DbObjectType Parameter = Kind("Parameter");
		public static readonly DbObjectType Index = Kind("Index");
		public static readonly DbObjectType Statistic = Kind("Statistic");
		public static readonly DbObjectType CheckConstraint = Kind("CheckConstraint");
		public static readonly DbObjectType DefaultConstraint = Kind("DefaultConstraint");
		public static readonly DbObjectType UniqueKey = Kind("UniqueKey");
		public static readonly DbObjectType ForeignKey = Kind("ForeignKey");
		public static readonly DbObjectType Default = Kind("Default");
		public static readonly DbObjectType Rule = Kind("Rule");
		public static readonly DbObjectType Synonym = Kind("Synonym");
		public static readonly DbObjectType Sequence = Kind("Sequence");
		public static readonly DbObjectType UserDataType = Kind("UserDataType");
		public static readonly DbObjectType UserTableType = Kind("UserTableType");
		public static readonly DbObjectType ClrDataType = Kind("ClrDataType");
		public static readonly DbObjectType XmlSchemaCollection = Kind("XmlSchemaCollection");
		public static readonly DbObjectType Assembly = Kind("Assembly");
		public static readonly DbObjectType FileGroup = Kind("FileGroup");
		public static readonly DbObjectType DatabaseFile = Kind("DatabaseFile");
		public static readonly DbObjectType PartitionFunction = Kind("PartitionFunction");
		public static readonly DbObjectType PartitionScheme = Kind("PartitionScheme");
		public static readonly DbObjectType FulltextCatalog = Kind("FulltextCatalog");
		public static readonly DbObjectType FulltextStoplist = Kind("FulltextStoplist");
		public static readonly DbObjectType SearchPropertyList = Kind("SearchPropertyList");
		public static readonly DbObjectType Certificate = Kind("Certificate");
		public static readonly DbObjectType AsymmetricKey = Kind("AsymmetricKey");
		public static readonly DbObjectType SymmetricKey = Kind("SymmetricKey");
		public static readonly DbObjectType MessageType = Kind("MessageType");
		public static readonly DbObjectType Contract = Kind("Contract");
		public static readonly DbObjectType Queue = Kind("Queue");
		public static readonly DbObjectType Service = Kind("Service");
		public static readonly DbObjectType Route = Kind("Route");
		public static readonly DbObjectType RemoteServiceBinding = Kind("RemoteServiceBinding");
		public static readonly DbObjectType BrokerPriority = Kind("BrokerPriority");
		public static readonly DbObjectType EventNotification = Kind("EventNotification");
		public static readonly DbObjectType Endpoint = Kind("Endpoint");
		public static readonly DbObjectType ExtendedProperty = Kind("ExtendedProperty");
		public static readonly DbObjectType Permission = Kind("Permission");

		public static readonly DbObjectType DatabasePrincipals = User | DatabaseRole | ApplicationRole;
		public static readonly DbObjectType ServerPrincipals = Login | ServerRole;
		public static readonly DbObjectType AllDataTypes = UserDataType | UserTableType | ClrDataType;
		public static readonly DbObjectType SchemaLevelObjects = Table | View | Procedure | Function | TableValuedFunction | Aggregate
			| Trigger | CheckConstraint | DefaultConstraint | UniqueKey | ForeignKey | Default | Rule | Synonym | Sequence
			| UserDataType | UserTableType | ClrDataType | XmlSchemaCollection | Queue | Service;

		public static DbObjectType operator |(DbObjectType a, DbObjectType b)
		{
			return new DbObjectType(a.mask | b.mask);
		}

		public static bool operator ==(DbObjectType a, DbObjectType b)
		{
			return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && !ReferenceEquals(b, null) && a.mask == b.mask);
		}

		public static bool operator !=(DbObjectType a, DbObjectType b)
		{
			return !(a == b);
		}

		/// <summary>
		/// True when every kind of other is one of this type's kinds.
		/// </summary>
		public bool Contains(DbObjectType other)
		{
			return other != null && other.mask != 0 && (mask & other.mask) == other.mask;
		}

		public bool Equals(DbObjectType other)
		{
			return this == other;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as DbObjectType);
		}

		public override int GetHashCode()
		{
			return mask.GetHashCode();
		}

		public int CompareTo(DbObjectType other)
		{
			return other == null ? 1 : mask.CompareTo(other.mask);
		}

		/// <summary>
		/// How many kinds the type combines.
		/// </summary>
		internal int KindCount
		{
			get { return Kinds.Count(); }
		}

		private IEnumerable<string> Kinds
		{
			get { return names.Where(n => (mask & n.Value) != 0).Select(n => n.Key); }
		}

		public override string ToString()
		{
			return mask == 0 ? "Unknown" : string.Join("|", Kinds);
		}

		/// <summary>
		/// The type's kind names, e.g. "CheckConstraint"; with invariant false, the words for
		/// people, e.g. "Check Constraint".
		/// </summary>
		public static string ToString(DbObjectType type, bool invariant)
		{
			if (type == null || type.mask == 0)
				return invariant ? "Unknown" : "Object";
			return string.Join(", ", type.Kinds.Select(n => invariant ? n : Words(n, false)));
		}

		/// <summary>
		/// A kind name in words, e.g. "Check Constraint", or "Check Constraints" in plural.
		/// </summary>
		internal static string Words(string name, bool plural)
		{
			string words = Regex.Replace(name, "(?<=[a-z])(?=[A-Z])", " ");
			if (!plural)
				return words;
			if (words.EndsWith("y") && !words.EndsWith("ey"))
				return words.Substring(0, words.Length - 1) + "ies";
			return words.EndsWith("x") || words.EndsWith("s") ? words + "es" : words + "s";
		}
	}
}
