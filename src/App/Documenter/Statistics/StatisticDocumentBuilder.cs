/*
 * Produces "Statistic" documentation nodes for SQL Server statistics objects.
 * GetStatisticCollection drops system statistics and calls the model-based Build for each
 * remaining one, which sets the visible name and a comma-joined column list. The owner-only Build
 * makes a blank node with a null Columns value, no name and no Owner. BuildDependencies does
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.SqlServer;

namespace App.Documenter.Statistics
{
	// IEmptyModelBuilder
	internal class StatisticDocumentBuilder : IModelBuilder, IEmptyModelBuilder
	{
		#region IEmptyModelBuilder Implementation

		/// <summary>
		/// owner is ignored, so the blank node is not attached to it.
		/// </summary>
		public IDocModel Build(IDocModel owner)
		{
			DocModel docModel = new DocModel("Statistic");
			docModel.AddProperty(new IncludableProperty("Columns", null,
				PresentationType.MultiLine, SqlDocumenterSR.PropertyNameColumns));

			return docModel;
		}

		#endregion

		#region IModelBuilder Implementation

		/// <summary>
		/// Builds StatisticModel in specified Doc Model.
		/// </summary>
		public IDocModel Build(IDbObjectModel modelObject, IDocModel parentDocModel, BuilderContext context)
		{
			// The cast throws InvalidCastException for any model that is not SqlStatisticsModel.
			SqlStatisticsModel statisticsModel = (SqlStatisticsModel)modelObject;
			DocModel docModel = new DocModel("Statistic");
			docModel.Owner = parentDocModel;

			Property nameProperty = (Property)docModel.GetProperty("Name");
			nameProperty.Value = statisticsModel.Name;
			nameProperty.Visible = true; // hack: on children build name should be visible (by default it's invisible)

			// Columns A and B give "A, B", and no columns give an empty value.
			StringBuilder sb = new StringBuilder();
			foreach (IDbObjectReference reference in statisticsModel.Columns)
			{
				if (sb.Length > 0)
					sb.Append(", ");

				sb.Append(reference.Name);
			}

			docModel.AddProperty(new IncludableProperty("Columns", sb,
				PresentationType.MultiLine, SqlDocumenterSR.PropertyNameColumns));

			return docModel;
		}

		/// <summary>
		/// Builds statistic model dependencies in specified Doc Model.
		/// </summary>
		public void BuildDependencies(IDocModel docModel, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
		{
			// nothing
		}

		#endregion

		/// <summary>
		/// Gets a list of SQL StatisticsModel members of specified object.
		/// </summary>
		public IncludableList<IDocModel> GetStatisticCollection(IList<IDbObjectModel> statisticsCollection, IDocModel owner)
		{
			IncludableList<IDocModel> docCollection = new IncludableList<IDocModel>(statisticsCollection.Count);
			foreach (IDbObjectModel modelMember in statisticsCollection)
			{
				// System statistics are skipped, although the capacity above still counts them.
				if (modelMember.IsSystem)
					continue;

				docCollection.Add(Build(modelMember, owner, null));
			}

			return docCollection;
		}
	}
}
