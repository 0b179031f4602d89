using System.Runtime.CompilerServices;

namespace RuleModels
{
	using Devart.SytaTor;
	using Devart.SytaTor.Documenter;
	using ModelBuilders2;

	/// <summary>
	/// Entry for a rule. It adds only its icon on top of the shared schema-object layout.
	/// </summary>
	internal class RuleModelBuilder : BaseModelBuilder
	{
		public RuleModelBuilder(ITextCache scriptCache)
			: base(scriptCache)
		{
			// Sets the entry type name that the base Build passes to DocModel.
			docName = "Rule";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override IDocModel Build(IDbObjectModel objectModel, IDocModel parent, BuilderContext builderContext)
		{
			DocModel docModel = (DocModel)base.Build(objectModel, parent, builderContext);
			docModel.ImageId = 3302;
			return docModel;
		}
	}
}
