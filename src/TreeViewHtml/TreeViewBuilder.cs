/*
 * Produces an HTML page that hosts a searchable navigation tree, plus a JavaScript data file that
 * fills it. Build writes the page shell and, while writing the head, calls IncludeScripts, which
 * creates treeview-data.js under OutputDirectory before linking to it. That script holds a JSON
 * array built by WriteJson from Model and Servers, followed by an embedded tree.js resource. The
 * JSON comes from mutual recursion: WriteMembers emits collection nodes, WriteObjects emits the
 * included objects inside them, and each object again lists its member collections. Collections
 * with no objects at any depth, and anything not marked included, are left out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using Newtonsoft.Json;
using ResourceLocators;

namespace TreeViewHtml
{
    /// <summary>
    /// Build reads the properties, so they need values before it is called, including
    /// OutputDirectory for the generated script and PrimaryStyle for the first stylesheet.
    /// </summary>
    internal class TreeViewBuilder : IElementBuilder
    {
        /// <summary>
        /// Gets or sets HTML image provider.
        /// </summary>
        public IHtmlImageProvider ImageProvider { get; set; }

        /// <summary>
        /// Gets or sets resource locator.
        /// </summary>
        public PathResourceLocator ResourceLocator { get; set; }

        /// <summary>
        /// Gets or sets general model.
        /// </summary>
        public GenerationModel Model { get; set; }

        /// <summary>
        /// Gets or sets model collection.
        /// </summary>
        public DocModelCollection Servers { get; set; }

        /// <summary>
        /// Gets or sets target.
        /// </summary>
        public string Target { get; set; }

        /// <summary>
        /// Gets or sets output directory.
        /// </summary>
        public string OutputDirectory { get; set; }

        /// <summary>
        /// Gets or sets primary style file name.
        /// </summary>
        public string PrimaryStyle { get; set; }

        /// <summary>
        /// Builds tree.
        /// </summary>
        /// <param name="target"></param>
        public void Build(TextWriter target)
        {
            // The writer is disposed at the end of the block; each Indent++ below is matched by an
            // Indent-- so nesting in the output stays aligned.
            using (var writer = target.CreateHtmlWriter())
            {
                writer.WriteLineNoTabs("<!DOCTYPE HTML>");
                // WriteFullBeginTag writes the given text between angle brackets as is, so putting
                // the attribute inside the string yields the opening html tag with lang="en".
                writer.WriteFullBeginTag("html lang=\"en\"");

                writer.WriteFullBeginTag("head");
                writer.Indent++;
                writer.WriteLine();

                writer.WriteBeginTag("meta");
                writer.WriteAttribute("http-equiv", "content-type");
                writer.WriteAttribute("content", "text/html;charset=utf-8");
                writer.WriteLine(" />");

                writer.WriteFullBeginTag("title");
                writer.WriteEncodedText("Tree");
                writer.WriteEndTag("title");
                writer.WriteLine();

                // Scripts go before styles. IncludeScripts also creates the data file on disk, so
                // one Build call produces both the page and its data.
                this.IncludeScripts(writer);
                this.IncludeStyles(writer);

                writer.Indent--;
                writer.WriteEndTag("head");
                writer.WriteLine();

                writer.WriteFullBeginTag("body");
                writer.WriteLine();
                writer.Indent++;

                // The ids input-search, btn-expand-nodes and btn-collapse-nodes are fixed strings,
                // so any script that selects these elements has to use the same names.
                writer.WriteBeginTagWithClass("div", "input-group");
                writer.Indent++;

                writer.WriteBeginTagWithAttributes("input", new[]
                {
                    Tuple.Create("type", "text"),
                    Tuple.Create("id", "input-search"),
                    Tuple.Create("class", "form-control"),
                    Tuple.Create("placeholder", DocumenterSR.SearchFor)
                });

                writer.WriteBeginTagWithClass("div", "input-group-btn");
                writer.Indent++;

                writer.WriteBeginTagWithAttributes("button", new[]
                {
                    Tuple.Create("type", "button"),
                    Tuple.Create("class", "btn btn-default"),
                    Tuple.Create("data-toggle", "dropdown")
                });
                writer.Indent++;

                writer.WriteElement("span", new[]
                {
                    Tuple.Create("class", "icon-actions icon-small actions-btn-span")
                });
                writer.Indent--;
                writer.WriteEndTag("button");
                writer.WriteLine();

                writer.WriteBeginTagWithClass("ul", "dropdown-menu dropdown-menu-right");
                writer.Indent++;

                writer.WriteFullBeginTag("li");
                writer.WriteBeginTag("a");
                writer.WriteAttribute("id", "btn-expand-nodes");
                writer.WriteAttribute("href", "#");
                // WriteBeginTag leaves the tag open for WriteAttribute calls; writing TagRightChar
                // closes it with '>' before the link text.
                writer.Write(HtmlTextWriter.TagRightChar);
                writer.Write(DocumenterSR.Expand);
                writer.WriteEndTag("a");
                writer.WriteEndTag("li");
                writer.WriteLine();

                writer.WriteBeginTagWithAttributes("li", new[]
                {
                    Tuple.Create("role", "separator"),
                    Tuple.Create("class", "divider")
                });

                writer.WriteFullBeginTag("li");
                writer.WriteBeginTag("a");
                writer.WriteAttribute("id", "btn-collapse-nodes");
                writer.WriteAttribute("href", "#");
                writer.Write(HtmlTextWriter.TagRightChar);
                writer.Write(DocumenterSR.Collapse);
                writer.WriteEndTag("a");
                writer.WriteEndTag("li");
                writer.WriteLine();

                writer.Indent--;
                writer.WriteEndTag("ul");
                writer.WriteLine();
                writer.Indent--;
                writer.WriteEndTag("div");
                writer.WriteLine();

                writer.Indent--;
                writer.WriteEndTag("div");
                writer.WriteLine();

                // Empty container that the generated script selects with $('#tree') and fills with
                // the tree.
                writer.WriteBeginTag("div");
                writer.WriteAttribute("id", "tree");
                writer.WriteLine(" />");

                writer.Indent--;
                writer.WriteEndTag("body");
                writer.WriteLine();
                writer.WriteEndTag("html");
            }
        }

        /// <summary>
        /// Includes scripts.
        /// </summary>
        /// <param name="writer"></param>
        private void IncludeScripts(HtmlTextWriter writer)
        {
            string scriptFile = null;
            // jQuery is listed first because Bootstrap and the treeview plugin are jQuery plugins
            // and need it already loaded.
            string[] additionalScriptFiles = { "jquery-1.12.0.min.js", "bootstrap.min.js", "clipboard.min.js", "bootstrap-treeview.js" };
            foreach (var file in additionalScriptFiles)
            {
                scriptFile = ResourceLocator.BuildResourcePath(ResourceType.Script, file);
                writer.Include(scriptFile);
            }

            // The same relative path is used both as the file written under OutputDirectory and as
            // the src the page links to, so the two match.
            scriptFile = ResourceLocator.BuildResourcePath(ResourceType.Script, "treeview-data.js");
            this.CreateScript(scriptFile);
            writer.Include(scriptFile);
        }

        /// <summary>
        /// Includes styles.
        /// </summary>
        /// <param name="writer"></param>
        private void IncludeStyles(HtmlTextWriter writer)
        {
            writer.Style(ResourceLocator.BuildResourcePath(ResourceType.Style, PrimaryStyle));
            writer.Style(ResourceLocator.BuildResourcePath(ResourceType.Style, "bootstrap-treeview.css"));            
            writer.Style(ResourceLocator.BuildResourcePath(ResourceType.Style, "main.css"));            
        }

        /// <summary>
        /// Creates JS script.
        /// </summary>
        /// <param name="path"></param>
        private void CreateScript(string path)
        {
            // File.CreateText overwrites any existing file at that path. The content is wrapped in
            // a jQuery ready handler, so the tree is built only after the #tree div exists.
            using (StreamWriter writer = File.CreateText(Path.Combine(OutputDirectory, path)))
            {
                writer.Write("$(document).ready(function () {");
                writer.WriteLine();
                writer.Write("var data = ");

                /// Write JSON data
                this.WriteJson(writer);
                // Ends the var statement after the JSON array.
                writer.WriteLine(';');

                /// Initialize tree
                writer.Write("$('#tree').treeview({");

                /// Set default settings
                writer.Write("levels: 3,");
                // Options for the bootstrap-treeview plugin: data points at the array above, the
                // tree opens three levels deep, and the icon paths are relative to the page.
                writer.Write("data: data,");
                writer.Write("enableLinks: true,");
                writer.Write("injectStyle: false,");
                writer.Write("highlightSelected: true,");
                writer.Write("collapseIcon: 'images/tree-node-expanded.svg',");
                writer.Write("expandIcon: 'images/tree-node-collapsed.svg'");

                // The first line closes the options object and the treeview call; the second
                // closes the ready handler.
                writer.WriteLine("});");
                writer.Write("});");
                writer.WriteLine();

                // The embedded tree.js is appended after the ready handler in the same file. If
                // the resource name does not match, GetManifestResourceStream returns null and the
                // StreamReader constructor throws.
                using (var stream = Assembly.GetExecutingAssembly()
                       .GetManifestResourceStream("Devart.SytaTor.Documenter.Html.Scripts.Design.tree.js"))
                {
                    var reader = new StreamReader(stream);
                    writer.Write(reader.ReadToEnd());
                }

            }
        }

        /// <summary>
        /// Writes JSON data.
        /// </summary>
        /// <param name="writer"></param>
        private void WriteJson(StreamWriter writer)
        {
            // Writes straight into the open StreamWriter. It is not disposed, because with default
            // settings closing a JsonTextWriter also closes the writer that CreateScript keeps
            // using.
            var json = new JsonTextWriter(writer);

            json.WriteStartArray();

            // Top-level order is the generation model (when included), the Servers node, then one
            // node per included server. For example, with Model included, server A included and
            // server B excluded, the array holds three nodes: Model, Servers, A.
            if (Model.Included)
            {
                json.WriteStartObject();
                this.WriteModel(json, Model);
                json.WriteEndObject();
            }

            // The Servers node gets no nodes property, so it renders as a leaf; its server models
            // appear beside it rather than under it.
            json.WriteStartObject();

            // Write servers
            this.WriteModel(json, Servers);
            json.WriteEndObject();

            /// Write other docs
            foreach (DocModel model in Servers)
            {
                // An excluded server drops out together with everything beneath it.
                if (model.Included)
                {
                    json.WriteStartObject();
                    this.WriteModel(json, model);
                    WriteMembers(json, GetIncludedCollections(model));
                    json.WriteEndObject();
                }
            }

            json.WriteEndArray();
        }

        /// <summary>
        /// Writes model.
        /// </summary>
        /// <param name="json"></param>
        /// <param name="model"></param>
        private void WriteModel(JsonTextWriter json, IDocModel model)
        {
            // Each node gets text, an optional icon, href and target. Every node shares the same
            // Target, and href comes from the resource locator for this model.
            json.WritePropertyName("text");
            json.WriteValue(model.DisplayName);

            string imageName = ImageProvider.GetImage(model.ObjectType);

            // When the provider returns null or empty, the icon key is left off entirely.
            if (!String.IsNullOrEmpty(imageName))
            {
                json.WritePropertyName("icon");
                json.WriteValue(ResourceLocator.BuildResourcePath(ResourceType.Image, imageName));
            }
            
            json.WritePropertyName("href");
            json.WriteValue(ResourceLocator.GetModelRefPath(model));

            json.WritePropertyName("target");
            json.WriteValue(Target);
        }

        /// <summary>
        /// Writes child objects.
        /// </summary>
        /// <param name="json"></param>
        /// <param name="models"></param>
        private void WriteObjects(JsonTextWriter json, IEnumerable<IDocModel> models)
        {
            // GetModels is a lazy iterator, so Any() and the foreach each run the include filter
            // over collection.Objects. When nothing passes, no nodes property is written and the
            // collection stays a leaf.
            if (!models.Any())
                return;

            json.WritePropertyName("nodes");
            json.WriteStartArray();

            foreach (var model in models)
            {
                json.WriteStartObject();
                this.WriteModel(json, model);
                WriteMembers(json, GetIncludedCollections(model));
                json.WriteEndObject();
            }

            json.WriteEndArray();
        }

        /// <summary>
        /// Writes members.
        /// </summary>
        /// <param name="json"></param>
        /// <param name="collections"></param>
        private void WriteMembers(JsonTextWriter json, IEnumerable<IDocModelCollection> collections)
        {
            // With no qualifying collections no nodes property is written, so the parent node
            // becomes a leaf.
            if (!collections.Any())
                return;

            json.WritePropertyName("nodes");
            json.WriteStartArray();

            foreach (var collection in collections)
            {
                json.WriteStartObject();
                this.WriteModel(json, collection);

                // The branches are exclusive, so a node never gets two nodes properties. A
                // collection with 2 direct objects lists only those objects; one with 0 lists its
                // sub-collections instead, recursing until objects are found.
                if (collection.ObjectsCount > 0)
                    this.WriteObjects(json, GetModels(collection));
                else
                    this.WriteMembers(json, GetIncludedCollections(collection));

                json.WriteEndObject();
            }
            
            json.WriteEndArray();
        }
    
        /// <summary>
        /// Returns models from collection.
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        private static IEnumerable<IDocModel> GetModels(IDocModelCollection collection)
        {
            foreach (IDocModel model in collection.Objects)
            {
                // Objects that do not implement IIncludable are skipped just like those whose
                // Included is false.
                var includable = model as IIncludable;

                if (includable == null || !includable.Included)
                    continue;

                yield return model;
            }
        }

        /// <summary>
        /// Returns back included collections from model.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        private static IEnumerable<IDocModelCollection> GetIncludedCollections(IDocModel model)
        {
            foreach (var member in model.Members)
            {
                var collection = member.Value as IDocModelCollection;

                // A collection is kept only if objects exist somewhere below it, and it must also
                // be IIncludable and included.
                if (collection == null || !HasObjectsOnlyForNodes(collection))
                    continue;

                var includable = collection as IIncludable;
                if (includable == null || !includable.Included)
                    continue;

                yield return collection;
            }
        }

        /// <summary>
        /// Returns back TRUE if collection contains at least one object in it or one of its sub-collections.
        /// If the collection has no objects or no sub-collections with objects, the method returns FALSE.
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        private static bool HasObjectsOnlyForNodes(IDocModelCollection collection)
        {
            /// Is not empty collection
            if (collection.ObjectsCount > 0)
                return true;

            // Depth-first search through member collections. Example: A with ObjectsCount 0
            // holding B with 0 holding C with 2 returns true for both A and B. ObjectsCount counts
            // objects whether or not they are included, so a collection whose objects are all
            // excluded still passes and later appears without children.
            return collection.Members
                .Any(t => t.Value is IDocModelCollection subCollection && HasObjectsOnlyForNodes(subCollection));
        }
    }
}
