/*
 * Holds shared steps that the object doc builders use to fill a document model: reading an
 * object's description, formatting sizes, and adding permission and extended property tables. Each
 * Add method builds a property under a fixed key and appends it to the doc model.
 * ResolvePermissionDependencies later reads the "Permissions" key back, so AddPermissions, or a
 * template that adds that key, must run first.
 */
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
  internal static class ModelHelpers
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetDescription(IDbObjectModel model)
    {
      // Takes the first ExtendedProperty member whose name is exactly "MS_Description" (ordinal,
      // case-sensitive). The predicate delegate is created on first use and cached in
      // DescriptionFilter for later calls.
      IDbObjectModel description = model.Members.GetMembersOfType(DbObjectType.ExtendedProperty).FirstOrDefault<IDbObjectModel>(ModelHelpers.DescriptionFilter.DescriptionPredicate ?? (ModelHelpers.DescriptionFilter.DescriptionPredicate = new Func<IDbObjectModel, bool>(ModelHelpers.DescriptionFilter.Instance.IsMsDescription)));
      // With no such property the result is an empty string; with one whose Value is not a string,
      // the as cast yields null.
      return description == null ? string.Empty : ((SqlExtendedPropertyModel) description).Value as string;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string FormatUnitByte(UnitByte size)
    {
      // N0 prints the value with group separators and no decimals, following the current culture.
      // Under en-US, a Value of 1234567 gives "1,234,567 " followed by the unit.
      return string.Format("{0:N0} {1}", size.Value, size.Unit);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void AddDatabasePermissions(SqlPrincipalModel principal, DocModel docModel)
    {
      App.Documenter.Permissions.PermissionDocumentBuilder permissionBuilder = new App.Documenter.Permissions.PermissionDocumentBuilder(principal);
      docModel.AddMember(new IncludableProperty("DatabaseLevelPermissions", permissionBuilder.BuildDatabasePermissionDocs(), PresentationType.Table, true, SqlDocumenterSR.PropertyNameDatabaseLevelPermissions));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void AddPermissions(IDbObjectModel model, IDbObjectModel parentModel, IDocModel docModel)
    {
      App.Documenter.Permissions.PermissionDocumentBuilder permissionBuilder = new App.Documenter.Permissions.PermissionDocumentBuilder(model);
      // Uses the grandparent doc model when one exists and falls back to the direct owner
      // otherwise; docModel.Owner must not be null.
      IDocModel ownerModel = docModel.Owner.Owner == null ? docModel.Owner : docModel.Owner.Owner;
      // The builder is tied to model, but the permission rows come from parentModel's Permission
      // members.
      docModel.AddMember(new IncludableProperty("Permissions", permissionBuilder.BuildPermissionDocsForObject(parentModel.Members.GetMembersOfType(DbObjectType.Permission), ownerModel), PresentationType.Table, true, SqlDocumenterSR.PropertyNamePermissions));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ResolvePermissionDependencies(IDocModel model, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
    {
      // Only BuildDependencies is called on this builder, so no source object is given. The
      // Permissions member's Value must be an enumerable of doc models.
      App.Documenter.Permissions.PermissionDocumentBuilder permissionBuilder = new App.Documenter.Permissions.PermissionDocumentBuilder(null);
      foreach (IDocModel permissionModel in (IEnumerable<IDocModel>) model.GetMember("Permissions").Value)
        permissionBuilder.BuildDependencies(permissionModel, docCollections);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void AddExtendedProperties(IDbObjectModel model, DocModel docModel)
    {
      ExtendedPropertyDocumentBuilders.ExtendedPropertyModelBuilder extendedPropertyBuilder = new ExtendedPropertyDocumentBuilders.ExtendedPropertyModelBuilder();
      docModel.AddMember(new IncludableProperty("ExtendedProperties", extendedPropertyBuilder.BuildExtendedProperties(model.Members.GetMembersOfType(DbObjectType.ExtendedProperty), docModel), PresentationType.Table, true, SqlDocumenterSR.PropertyNameExtendedProperties));
    }

    /// <summary>
    /// Holds the lazily cached predicate and one shared instance whose method that predicate wraps.
    /// </summary>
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
