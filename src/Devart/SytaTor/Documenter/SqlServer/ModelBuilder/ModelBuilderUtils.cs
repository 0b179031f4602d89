/*
 * Adds documentation properties to a DocModel, with the text held in CachedText against an
 * ITextCache. AddSqlScriptProperty converts the model object to a database object, generates a
 * script for it through the comparison service with a fixed option set, and stores the result as
 * the "SqlScript" property. AddCodeProperty stores the given code under a caller-chosen name,
 * display name and visibility.
 */
using System.Runtime.CompilerServices;
using Devart.Shell;
using Devart.SytaTor.Compare;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.Documenter.Html;
using Devart.SytaTor.Documenter.SqlServer;
using TextCaching;

namespace Devart.SytaTor.Documenter.SqlServer.ModelBuilder
{
    public static class ModelBuilderUtils
    {
        // This method must not be inlined because we need those classes that are references from CachedText to be loaded later
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddSqlScriptProperty(IIocContainer container, IDataConnectionSupport connectionSupport, ITextCache cache,
                                                IDbObjectModel dbObjectModel, DocModel model)
        {
            IDbObject objectFromModel = container.Resolve<IDbObjectTransformer>().ToDbObjectFromModel(container, dbObjectModel,
                                                                                                       connectionSupport.ServerInformation);
            IComparisonService comparisonService = container.Resolve<IComparisonService>();

            // Options come from the comparison service's own container, not from the container
            // passed in. Each SetValue applies only to this script generation.
            ISchemaComparisonOptions options = comparisonService.Container.Resolve<ISchemaComparisonOptions>();
            options.SetValue("ExcludeComments", true);
            options.SetValue("IncludeUseDatabase", false);
            options.SetValue("BackupDatabase", false);
            options.SetValue("ExecuteAsSingleTransaction", false);
            options.SetValue("ExcludeDependencies", true);
            options.SetValue("DisableDependencyAnalysis", true);
            options.SetValue("PureScript", true);

            // The object is compared against null, so the script is built from the model object
            // alone.
            string sql = comparisonService.GetAlterScript(objectFromModel, null, options, true, false, false);
            // The fourth argument is the same visibility flag that AddCodeProperty exposes, so the
            // SQL script is always shown.
            IProperty sqlProperty = new IncludableProperty("SqlScript", null, PresentationType.Script, true, DocumenterSR.PropertyNameSqlScript);
            sqlProperty.Value = new CachedText(cache, sqlProperty, sql);
            model.AddMember(sqlProperty);
        }

        // This method must not be inlined because we need those classes that are references from CachedText to be loaded later
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddCodeProperty(ITextCache cache, DocModel model, string code, string name, string displayName, bool visible)
        {
            IProperty codeProperty = new IncludableProperty(name, null, PresentationType.Code, visible, displayName);
            codeProperty.Value = new CachedText(cache, codeProperty, code);
            model.AddMember(codeProperty);
        }
    }
}
