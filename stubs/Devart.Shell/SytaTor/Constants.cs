// Stand-in for the product family's shared constants and object contract.
using System;

namespace Devart.SytaTor
{
	public static class Constants
	{
		public static readonly Guid SqlProviderId = new Guid("8A2C5F0E-3B7D-4C19-9E64-1F0A7B3D5C21");
		public static readonly Guid SqlServerDebuggerId = new Guid("4D9B2E61-7A3C-4F08-B5D2-6C1E8F9A0B32");
		public static readonly Guid DocumentFactoryIdSql = new Guid("E1F3A5C7-9B2D-4E6F-8A0C-2D4F6B8E0A43");
	}

	/// <summary>
	/// A database object of a connection.
	/// </summary>
	public interface IDbObject
	{
		string Name { get; }
		string FullName { get; }

		/// <summary>
		/// The kind of object, e.g. "Table".
		/// </summary>
		string ObjectType { get; }
		IDataConnectionSupport ConnectionSupport { get; }
	}
}
