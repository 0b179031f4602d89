using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.SqlServer;

namespace Formatting
{
  /// <summary>
  /// Shared helpers for the description, permissions and extended properties of SQL Server object
  /// docs.
  /// </summary>
  internal static class ModelHelpers
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetDescription(IDbObjectModel a)
    {
      // The predicate is created once and cached in a static field. A race only creates a second
      // equal delegate.
      IDbObjectModel idbObjectModel = a.Members.GetMembersOfType(DbObjectType.ExtendedProperty).FirstOrDefault<IDbObjectModel>(ModelHelpers.DescriptionFilter.DescriptionPredicate ?? (ModelHelpers.DescriptionFilter.DescriptionPredicate = new Func<IDbObjectModel, bool>(ModelHelpers.DescriptionFilter.Instance.IsMsDescription)));
      // If no MS_Description exists, this returns an empty string; if the value is not a string,
      // it returns null.
      return idbObjectModel == null ? string.Empty : ((SqlExtendedPropertyModel) idbObjectModel).Value as string;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string FormatUnitByte(UnitByte a)
    {
      // Thousands separators and no decimals, e.g. 1048576 KB gives "1,048,576 KB" under the
      // current culture.
      return string.Format("{0:N0} {1}", (object) a.Value, (object) a.Unit);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void AddDatabasePermissions(SqlPrincipalModel a, DocModel c)
    {
      App.Documenter.Permissions.PermissionDocumentBuilder permissionBuilder = new App.Documenter.Permissions.PermissionDocumentBuilder(a);
      c.AddMember((IProperty) new IncludableProperty("DatabaseLevelPermissions", (object) permissionBuilder.BuildDatabasePermissionDocs(), PresentationType.Table, true, SqlDocumenterSR.PropertyNameDatabaseLevelPermissions));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void AddPermissions(IDbObjectModel a, IDbObjectModel c, IDocModel d)
    {
      App.Documenter.Permissions.PermissionDocumentBuilder permissionBuilder = new App.Documenter.Permissions.PermissionDocumentBuilder(a);
      // Uses the grandparent doc model when one exists and falls back to the direct owner
      // otherwise; d.Owner must not be null.
      IDocModel ownerModel = d.Owner.Owner == null ? d.Owner : d.Owner.Owner;
      d.AddMember((IProperty) new IncludableProperty("Permissions", (object) permissionBuilder.BuildPermissionDocsForObject(c.Members.GetMembersOfType(DbObjectType.Permission), ownerModel), PresentationType.Table, true, SqlDocumenterSR.PropertyNamePermissions));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ResolvePermissionDependencies(IDocModel a, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
    {
      // Dependency resolution needs no principal, so the builder gets null here.
      App.Documenter.Permissions.PermissionDocumentBuilder permissionBuilder = new App.Documenter.Permissions.PermissionDocumentBuilder((SqlPrincipalModel) null);
      // Throws if the model has no permission collection under "Permissions".
      foreach (IDocModel permissionModel in (IEnumerable<IDocModel>) a.GetMember("Permissions").Value)
        permissionBuilder.BuildDependencies(permissionModel, docCollections);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void AddExtendedProperties(IDbObjectModel a, DocModel c)
    {
      ExtendedPropertyDocumentBuilders.ExtendedPropertyModelBuilder extendedPropertyBuilder = new ExtendedPropertyDocumentBuilders.ExtendedPropertyModelBuilder();
      c.AddMember((IProperty) new IncludableProperty("ExtendedProperties", (object) extendedPropertyBuilder.BuildExtendedProperties(a.Members.GetMembersOfType(DbObjectType.ExtendedProperty), c), PresentationType.Table, true, SqlDocumenterSR.PropertyNameExtendedProperties));
    }

    [Serializable]
    private sealed class DescriptionFilter
    {
      public static Func<IDbObjectModel, bool> DescriptionPredicate;
      public static readonly ModelHelpers.DescriptionFilter Instance = new ModelHelpers.DescriptionFilter();

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal bool IsMsDescription(IDbObjectModel ep) => string.Equals(ep.Name, "MS_Description", StringComparison.Ordinal);
    }
  }
}
