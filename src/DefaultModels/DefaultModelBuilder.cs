/*
 * Builds the document for a database object through the shared base build under the name
 * "Default", then overrides only the image id it shows with.
 */
using System.Runtime.CompilerServices;

namespace DefaultModels
{
	using Devart.SytaTor;
	using Devart.SytaTor.Documenter;
	using ModelBuilders2;

	internal class DefaultModelBuilder : BaseModelBuilder
	{
		public DefaultModelBuilder(ITextCache scriptCache)
			: base(scriptCache)
		{
			docName = "Default";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override IDocModel Build(IDbObjectModel objectModel, IDocModel parent, BuilderContext builderContext)
		{
			DocModel docModel = (DocModel)base.Build(objectModel, parent, builderContext);
			docModel.ImageId = 3303;
			return docModel;
		}
	}
}
