/*
 * Renders a list of items as HTML. A non-empty list becomes a ul of li entries, and an empty one
 * becomes a muted "none found" message. Documentation models that resolve to a link through
 * Locator become links or muted text, and collections also get an icon. Every other item is
 * written as its encoded ToString text. HasVisibleItems lets callers skip the list when
 * OnlyIncluded hides all of it.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.UI;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using DocumenterHtml2;
using DocumenterResources;

#endregion

namespace DocumenterHtml
{
	internal class DocModelListBuilder : IElementBuilder
	{
		public ResourceLocator Locator { get; set; }
		public IHtmlImageProvider ImageProvider { get; set; }
		public bool AlwaysLink { get; set; }
		public bool OnlyIncluded { get; set; }
		public IEnumerable<object> List { get; set; }

		/// <summary>
		/// Without OnlyIncluded every item counts, even on an empty list. With it, the first
		/// Included item returns true, and a list with none returns false.
		/// </summary>
		public bool HasVisibleItems()
		{
			if (!OnlyIncluded)
			{
				return true;
			}
			foreach (object item in List)
			{
				if (((DocModel)item).Included)
				{
					return true;
				}
			}
			return false;
		}

		public void Build(TextWriter textWriter)
		{
			using (var writer = HtmlWriterHelper.Create(textWriter))
			{
				// List is enumerated twice, once for this count and once in the loop below, so it
				// must yield the same items both times.
				var isAnyItems = List.Count() > 0;
				if (isAnyItems)
				{
					HtmlWriterHelper.AddBeginTag(writer, "ul", "items-list");
					writer.Indent++;
				}
				else
				{
					writer.WriteBeginTag("span");
					writer.WriteAttribute("class", "text-muted");
					writer.Write('>');
					writer.Write(DocumenterSR.ItemsNoFound);
					writer.WriteEndTag("span");
				}
				foreach (object item in List)
				{
					if (Locator != null)
					{
						var model = item as IDocModel;
						if (model != null)
						{
							// Excluded models are dropped entirely rather than shown as muted
							// text.
							if (OnlyIncluded && !((IIncludable)model).Included)
							{
								continue;
							}
							string itemLink = HtmlPageBuilder.GetDocumentLink(this.Locator, model);
							if (!String.IsNullOrEmpty(itemLink))
							{
								writer.WriteFullBeginTag("li");

								var collection = item as DocModelCollection;
								if (collection != null)
								{
									writer.WriteBeginTag("img");
									string objectType = model.Name;
									// The icon follows the first member's ObjectType. An empty
									// collection falls back to its own Name, so a collection named
									// "Tables" with no members asks the image provider for
									// "Tables".
									IDocModel firstModel = ((IEnumerable<IDocModel>)collection).FirstOrDefault();
									if (firstModel != null)
									{
										objectType = firstModel.ObjectType;
									}
									writer.WriteAttribute("src",
											HtmlPageBuilder.GetResourceReference(this.Locator, ResourceType.Image,
													ImageProvider.GetImage(objectType)));
									writer.WriteAttribute("class", "image-small");
									writer.WriteAttribute("title", model.DisplayName, true);

									writer.WriteLine(" />");
								}

								// AlwaysLink links models even when they are not Included;
								// otherwise those models show as unlinked muted text.
								if (this.AlwaysLink || ((IIncludable)model).Included)
								{
									writer.WriteBeginTag("a");
									writer.WriteAttribute("href", itemLink, true);
									writer.WriteAttribute("data-mapping-enabled", "true");
									writer.Write('>');
									writer.WriteFullBeginTag("span");
									writer.WriteEncodedText(model.DisplayName);
									writer.WriteEndTag("span");
									writer.WriteEndTag("a");
								}
								else
								{
									writer.WriteBeginTag("span");
									writer.WriteAttribute("class", "text-muted");
									writer.Write('>');
									writer.WriteEncodedText(model.DisplayName);
									writer.WriteEndTag("span");
								}

								writer.WriteEndTag("li");
								writer.WriteLine();
								continue;
							}
						}
					}
					// Reached when Locator is null, the item is not an IDocModel, or the model
					// yields no link.
					writer.WriteFullBeginTag("li");
					writer.WriteEncodedText(item.ToString());
					writer.WriteEndTag("li");
					writer.WriteLine();
				}
				if (isAnyItems)
				{
					writer.Indent--;
					writer.WriteEndTag("ul");
				}
			}
		}
	}
}
