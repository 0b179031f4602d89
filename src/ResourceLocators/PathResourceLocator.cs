/*
 * Builds relative paths for documentation resources by joining an optional base path, a folder
 * chosen by resource type, and a reference string. Model references use the string registered
 * through RegisterRef when one exists, and a UID created for the model otherwise.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Devart.SytaTor.Documenter;
using DocumenterResources;

namespace ResourceLocators
{
    internal class PathResourceLocator : ResourceLocator
    {

        /// <summary>
        /// Maps models to reference strings set by RegisterRef, which take precedence over created
        /// UIDs.
        /// </summary>
        private Dictionary<IDocModel, string> links = new Dictionary<IDocModel, string>(20);

        public string BasePath { get; set; }


        public override string GetModelRefPath(IDocModel model)
        {
            string refAttribute;
            if (links.TryGetValue(model, out refAttribute))
            {
                return BuildResourcePath(ResourceType.Ref, refAttribute);
            }
            return BuildResourcePath(ResourceType.Ref, UidHelper.CreateUid(model));
        }

        public override string BuildResourcePath(ResourceType resourceType, string refString)
        {
            string folder = String.Empty;
            // Ref and any other unlisted type get no folder, so the reference sits directly under
            // BasePath.
            switch (resourceType)
            {
                case ResourceType.Script:
                    folder = "scripts";
                    break;
                case ResourceType.Style:
                    folder = "styles";
                    break;
                case ResourceType.Image:
                    folder = "images";
                    break;
            }
            // For example, BasePath "docs" with Image and "logo.png" gives "docs/images/logo.png",
            // while no BasePath with Ref gives just the reference string.
            var builder = new StringBuilder();
            if (!String.IsNullOrEmpty(BasePath))
            {
                builder.Append(BasePath).Append("/");
            }
            if (!String.IsNullOrEmpty(folder))
            {
                builder.Append(folder).Append("/");
            }
            builder.Append(refString);
            return builder.ToString();
        }

        /// <summary>
        /// Adds the document topic to the <see cref="PathResourceLocator"/>.
        /// </summary>
        /// <param name="model">The schema model object.</param>
        /// <param name="refString">Topic reference string.</param>
        /// <exception cref="System.ArgumentNullException">If <c>model</c> is null</exception>
        public void RegisterRef(IDocModel model, string refString)
        {
            // Dictionary.Add throws ArgumentException if the model is already registered.
            links.Add(model, refString);
        }
    }
}
