/*
 * Builds the documentation model tree from database object models by handing each object to the
 * builder registered for its DbObjectType. Register must fill that table before Build runs; the
 * builder stored under DbObjectType.Unknown makes the cover page, which is built once and shared
 * by every later root. Each root "Project" gets the cover page as a property and a "Servers"
 * collection member with one model per server, in input order.
 */
using System;
using System.Collections.Generic;
using Devart.SytaTor.Repository;

namespace Devart.SytaTor.Documenter
{
    /// <summary>
    /// Builder of documetation model.
    /// Based on <see cref="http://www.dofactory.com/Patterns/PatternBuilder.aspx">Builder pattern</see> is implemented.
    /// </summary>
    public class DocModelDirector : IModelDirector, IModelBuilderProvider
    {
		#region constructor

		public DocModelDirector(ITextCache cache)
        {
			this._builders = new Dictionary<DbObjectType, IModelBuilder>();
			this._cache = cache;
        }

		#endregion constructor

		#region methods

		public DocModel Build(IEnumerable<IDbObjectModel> servers)
        {
			DocModel root = new DocModel("Root");
			root.Name = "Project";
			root.DisplayName = DocumenterSR.Project;


			//создаем модель для СoverPage
			if (this._coverPage == null)
			{
				// Built with no database object and no context; later Build calls reuse this
				// instance, so edits to the cover page carry over to the next root.
				this._coverPage = this.GetCoverPageBuilder().Build(null, root, null);
			}
			root.AddProperty(new Property("CoverPage", this._coverPage, false));
			//создаем модель для Servers
            List<IDocModel> docList = new List<IDocModel>();
            foreach (IDbObjectModel dbServer in servers)
            {
                // Every server gets the root as owner and no context; a server whose type has no
                // builder throws InvalidOperationException and stops the whole build.
                IDocModel docItem = this.Build(dbServer, root, null);
                docList.Add(docItem);
            }
            //добавляем обьединяющий узел вида "Servers: docList"
            DocModelCollection docColl = new DocModelCollection();
            docColl.Name = "Servers";
            docColl.DisplayName = DocumenterSR.Servers;
            docColl.ImageId = 1202; //folder_blue
            docColl.AddObjects(docList, DocumenterSR.Servers, PresentationType.List, false);
            root.AddMember(new IncludableProperty("Servers", docColl, PresentationType.List, true, DocumenterSR.Servers));

            return root;
        }

        /// <summary>
        /// Build model from database class.
        /// </summary>
        /// <param name="dbObject"></param>
        /// <param name="owner"></param>
        /// <param name="builderContext"></param>
        /// <returns></returns>
        public IDocModel Build(IDbObjectModel dbObject, IDocModel owner, BuilderContext builderContext)
        {
            IModelBuilder builder;
            if (this._builders.TryGetValue(dbObject.Type, out builder))
            {
                return builder.Build(dbObject, owner, builderContext);
            }
			// The message shows the CLR type name of the object, not its DbObjectType value.
			throw new InvalidOperationException(string.Format("Not registered a model builder for {0} object.", dbObject.GetType().Name));
		}

        public void Register(DbObjectType type, IModelBuilder builder)
        {
			// The indexer replaces an earlier builder for the same type instead of throwing;
			// replacing the Unknown builder after the cover page is built does not rebuild it.
			this._builders[type] = builder;
        }

		private IModelBuilder GetCoverPageBuilder()
		{
			IModelBuilder builder;
			if (this._builders.TryGetValue(DbObjectType.Unknown, out builder))
			{
				return builder;
			}
			throw new InvalidOperationException("Not registered a model builder for start page." );
		}

		/// <summary>
		/// Returns null for an unregistered type, whereas Build throws.
		/// </summary>
		public IModelBuilder GetBuilder(DbObjectType dbObjectType)
		{
			IModelBuilder builder;
			_builders.TryGetValue(dbObjectType, out builder);
			return builder;
		}

		#endregion methods

		#region fields

		private Dictionary<DbObjectType, IModelBuilder> _builders;
		private ITextCache _cache;
		private IDocModel _coverPage;

		#endregion fields
	}
}
