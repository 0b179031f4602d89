/*
 * Supplies product metadata to the shell through IProductInfo. The constructor reads
 * ProductInfoAttribute from the executing assembly and composes the title, product label, company
 * label and options name from its parts. It also takes the version from the assembly name and sets
 * default resource names and the support contact. Protected setters let a subclass fill in the
 * remaining strings and URLs. GetString maps each ProductInfoString id through GetStringCore to
 * one of those fields or to a fixed value, turning null into an empty string. Images and the icon
 * are read from embedded manifest resources, and the icon is cached after its first successful
 * load.
 */
using System.Runtime.InteropServices;
using System;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Text;
using Devart.Shell;

namespace ProductInfo
{
    /// <summary>
    /// A subclass can override values through the protected setters once this constructor has run.
    /// Any field left unset comes back from GetString as an empty string.
    /// </summary>
    internal class AppProductInfo : IProductInfo
    {
        /// <summary>
        /// The constructor sets this to empty. GetString returns it for BuildEdition, and it also
        /// chooses the LocalizationSuffix result.
        /// </summary>
        protected string Edition;
        private string productUsageRestriction;
        private string websiteUrl;
        private string supportEmail;
        private string supportMailto;
        private string helpUrl;
        private string releaseNotesUrl;
        private string copyrightNotice;
        private string trademarkNotice;
        private string slogan;
        private string description;
        private string vendor;
        private string tagline;
        private string category;
        private string keywords;
        private string notice;
        private string platform;
        private string configFolderName;
        private Version version;
        private Icon icon;
        private Guid serializationGuid;
        private Guid shortRegistrationGuid;
        private string caption;
        private string subtitle;
        private string applicationName;
        private string lockedFeaturesRestrictionMessage;
        private string optionsName, title, productName, productLabel, companyLabel;
        private string imageResourceName, iconResourceName, aboutImageName;
        /// <summary>
        /// This is the only string field given an initial value; the others stay null until the
        /// constructor or a setter assigns them.
        /// </summary>
        private string registryBasePath = string.Empty;
        
        public AppProductInfo()
        {
            ImageResourceName = "App.png";
            IconResourceName = "App.ico";
            SetAboutImageName("About.jpg");

            Assembly assembly = Assembly.GetExecutingAssembly();
            // The attribute is required. Without it, the as cast yields null and reading
            // attr.ProductName throws NullReferenceException.
            ProductInfoAttribute attr = Attribute.GetCustomAttribute(assembly, typeof(ProductInfoAttribute)) as ProductInfoAttribute;

            SetProductName(attr.ProductName);

            // Each optional part is appended with a leading space only when non-empty. For
            // example, name "Doc", edition "Pro" and prefix "X" give the title "Doc Pro X", and an
            // empty edition gives "Doc X".
            StringBuilder sbProductName = new StringBuilder(GetProductName());
            if (!string.IsNullOrEmpty(attr.ProductEdition))
            {
                sbProductName.Append(" ").Append(attr.ProductEdition);
            }
            if (!string.IsNullOrEmpty(attr.ProductPrefix))
            {
                sbProductName.Append(" ").Append(attr.ProductPrefix);
            }
            SetTitle(sbProductName.ToString());

            // Setting Length to zero empties the builder so it can be reused for the next composed
            // string.
            sbProductName.Length = 0;
            sbProductName.Append(GetProductName());
            // The product label uses BuildType where the title used the edition. For example,
            // "Doc", "Beta" and "X" give "Doc Beta X".
            if (!string.IsNullOrEmpty(attr.BuildType))
            {
                sbProductName.Append(" ").Append(attr.BuildType);
            }
            if (!string.IsNullOrEmpty(attr.ProductPrefix))
            {
                sbProductName.Append(" ").Append(attr.ProductPrefix);
            }
            SetProductLabel(sbProductName.ToString());

            sbProductName.Length = 0;
            // The company label puts CompanyName and a space before the same parts. With
            // CompanyName "Co", it gives "Co Doc Beta X".
            sbProductName.Append(attr.CompanyName).Append(" ").Append(GetProductName());
            if (!string.IsNullOrEmpty(attr.BuildType))
            {
                sbProductName.Append(" ").Append(attr.BuildType);
            }
            if (!string.IsNullOrEmpty(attr.ProductPrefix))
            {
                sbProductName.Append(" ").Append(attr.ProductPrefix);
            }
            SetCompanyLabel(sbProductName.ToString());

            sbProductName.Length = 0;
            // Neither part is checked for emptiness, so the separating space is always present
            // even if one side is empty.
            sbProductName.Append(attr.CompanyName).Append(" ").Append(attr.ConfigFolderName);
            optionsName = sbProductName.ToString();

            configFolderName = attr.ConfigFolderName;

            version = assembly.GetName().Version;

            productUsageRestriction = string.Empty;

            Edition = string.Empty;
            // The constructor goes through the setter so that the mailto form is built alongside
            // the plain address.
            SetSupportEmail("support@fenravia.com");
        }

        /// <summary>
        /// Scans every manifest resource name and matches the first whose name ends with
        /// IconResourceName and whose stream opens. A namespace-qualified name ending in "App.ico"
        /// therefore matches. The method returns null when nothing matches.
        /// </summary>
        protected Icon LoadIcon()
        {
            foreach (string resourceName in Assembly.GetExecutingAssembly().GetManifestResourceNames())
            {
                if (resourceName.EndsWith(IconResourceName))
                {
                    Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
                    if (stream != null)
                        return new Icon(stream);
                }
            }

            return null;
        }

        protected string GetTitle()
        {
            return title;
        }

        private void SetTitle(string value)
        {
            title = value;
        }

        protected string GetProductName()
        {
            return productName;
        }

        private void SetProductName(string value)
        {
            productName = value;
        }

        protected string GetProductLabel()
        {
            return productLabel;
        }

        private void SetProductLabel(string value)
        {
            productLabel = value;
        }

        protected string GetCompanyLabel()
        {
            return companyLabel;
        }

        private void SetCompanyLabel(string value)
        {
            companyLabel = value;
        }

        protected string ImageResourceName
        {
            get
            {
                return imageResourceName;
            }
            set
            {
                imageResourceName = value;
            }
        }

        protected string IconResourceName
        {
            get
            {
                return iconResourceName;
            }
            set
            {
                iconResourceName = value;
            }
        }

        protected string GetAboutImageName()
        {
            return aboutImageName;
        }

        protected void SetAboutImageName(string value)
        {
            aboutImageName = value;
        }

        protected void SetVersion(Version value)
        {
            version = value;
        }

        protected void SetWebsiteUrl(string uri)
        {
            if (uri.StartsWith("http://") || uri.StartsWith("https://"))
                websiteUrl = uri;
            else
                websiteUrl = "http://" + uri;
        }

        /// <summary>
        /// Keeps the plain address and its mailto: form in step. For example, "a@b" also yields
        /// "mailto:a@b".
        /// </summary>
        protected void SetSupportEmail(string email)
        {
            supportEmail = email;
            supportMailto = "mailto:" + email;
        }

        /// <summary>
        /// Applies the same scheme rule as SetWebsiteUrl.
        /// </summary>
        protected void SetHelpUrl(string uri)
        {
            if (uri.StartsWith("http://") || uri.StartsWith("https://"))
                helpUrl = uri;
            else
                helpUrl = "http://" + uri;
        }

        /// <summary>
        /// Applies the same scheme rule as SetWebsiteUrl.
        /// </summary>
        protected void SetReleaseNotesUrl(string uri)
        {
            if (uri.StartsWith("http://") || uri.StartsWith("https://"))
                releaseNotesUrl = uri;
            else
                releaseNotesUrl = "http://" + uri;
        }

        protected void SetCopyrightNotice(string buildEdition)
        {
            copyrightNotice = buildEdition;
        }

        protected void SetTrademarkNotice(string productNameSuffix)
        {
            trademarkNotice = productNameSuffix;
        }

        protected void SetSlogan(string buildNumberSuffix)
        {
            slogan = buildNumberSuffix;
        }

        protected void SetDescription(string configurationSuffix)
        {
            description = configurationSuffix;
        }

        protected void SetVendor(string userName)
        {
            vendor = userName;
        }

        protected void SetTagline(string app)
        {
            tagline = app;
        }

        protected void SetCategory(string documentation)
        {
            category = documentation;
        }

        protected void SetKeywords(string keyString)
        {
            keywords = keyString;
        }

        protected void SetPlatform(string keyStringApp)
        {
            platform = keyStringApp;
        }

        protected void SetCaption(string softwareSuiteName)
        {
            caption = softwareSuiteName;
        }

        protected void SetSubtitle(string edition)
        {
            subtitle = edition;
        }

        protected void SetApplicationName(string name)
        {
            applicationName = name;
        }

        /// <summary>
        /// Forwards to SetLockedFeaturesRestrictionMessage, so both names write the same field.
        /// </summary>
        [Obsolete("Use SetLockedFeaturesRestrictionMessage")]
        protected void SetRestrictionMessage(string message)
        {
            SetLockedFeaturesRestrictionMessage(message);
        }

        protected void SetLockedFeaturesRestrictionMessage(string message)
        {
            this.lockedFeaturesRestrictionMessage = message;
        }

        /// <summary>
        /// Sets all three identifiers in one call, so they are always assigned together.
        /// </summary>
        protected void SetProductIdentifiers(Guid serializationGuid, Guid shortRegistrationGuid, string registryBasePath)
        {
            this.serializationGuid = serializationGuid;
            this.shortRegistrationGuid = shortRegistrationGuid;
            this.registryBasePath = registryBasePath;
        }

        protected void SetNotice(string appVersionRegKey)
        {
            notice = appVersionRegKey;
        }

        /// <summary>
        /// Returns either a fixed literal or the current value of one field for each listed id. Ids
        /// not listed fall to the default case and return an empty string. An unset field returns
        /// null here, which GetString replaces with an empty string.
        /// </summary>
        private string GetStringCore(ProductInfoString id)
        {
            switch (id)
            {
                case ProductInfoString.Company:
                    return "Devart";
                case ProductInfoString.CompanyWWW:
                    return "www.devart.com";
                case ProductInfoString.ProductShortName:
                    return GetTitle();
                case ProductInfoString.ProductLongName:
                    return GetProductName();
                case ProductInfoString.ProductTitle:
                    return GetProductLabel();
                case ProductInfoString.ProductTitleWithoutPrefix:
                    return GetCompanyLabel();
                case ProductInfoString.BuildEdition:
                    return Edition;
                case ProductInfoString.ProductHomepageUri:
                    return websiteUrl;
                case ProductInfoString.SupportAddress:
                    return supportEmail;
                case ProductInfoString.WebSupportAddressUri:
                    return supportMailto;
                case ProductInfoString.FeedbackUri:
                    return helpUrl;
                case ProductInfoString.OrderUri:
                    return releaseNotesUrl;
                case ProductInfoString.VersionAndBuildInfo:
                    return copyrightNotice;
                case ProductInfoString.ProductNameSuffix:
                    return trademarkNotice;
                case ProductInfoString.BuildNumberSuffix:
                    return slogan;
                case ProductInfoString.ConfigurationSuffix:
                    return description;
                case ProductInfoString.AboutTitle:
                    return tagline;
                case ProductInfoString.DocumentationDirectoryName:
                    return category;
                case ProductInfoString.RegistryKeystringApp:
                    return keywords;
                case ProductInfoString.RegistryUserName:
                    return vendor;
                case ProductInfoString.RegistryKeystringApp2:
                    return platform;
                case ProductInfoString.App2DataDirectoryName:
                    return configFolderName;
                case ProductInfoString.SoftwareSuiteName:
                    return caption;
                case ProductInfoString.Options:
                    return optionsName;
                case ProductInfoString.LocalizationSuffix:
                    // The four listed edition names are returned unchanged. Any other Edition
                    // value goes to the default branch.
                    switch (Edition)
                    {
                        case "Express":
                            return "Express";
                        case "Professional":
                            return "Professional";
                        case "Standard":
                            return "Standard";
                        case "Enterprise":
                            return "Enterprise";
                        default:
                            return "Russian";
                    }
                case ProductInfoString.Edition:
                    return subtitle;
                case ProductInfoString.Application:
                    return applicationName;
                case ProductInfoString.LockedFeaturesRestrictionMessage:
                    return lockedFeaturesRestrictionMessage;
                case ProductInfoString.ProductUsageRestriction:
                    return productUsageRestriction;
                case ProductInfoString.AdvertisementTitle:
                    return notice;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// This is fixed at Release regardless of the BuildType in ProductInfoAttribute, which only
        /// feeds the composed labels.
        /// </summary>
        public BuildType BuildType
        {
            get { return BuildType.Release; }
        }

        public Icon Icon
        {
            get
            {
                // A null result is not cached, so every access retries the resource scan until an
                // icon loads.
                if (icon == null)
                    icon = LoadIcon();
                return icon;
            }
        }

        public Version Version
        {
            get { return version; }
        }

        /// <summary>
        /// A null or empty name returns null without touching resources. Otherwise the bitmap is
        /// read from GetType().Assembly, which for a subclass is the subclass's assembly, whereas
        /// LoadIcon always uses the executing assembly.
        /// </summary>
        private Image LoadImage(string resource)
        {
            if (String.IsNullOrEmpty(resource))
                return null;

            return Devart.Shell.Common.Utils.MiscUtils.GetBitmap(GetType().Assembly, resource);
        }

        /// <summary>
        /// Only AppIcon and AboutPictureUri have images. Every other id returns null.
        /// </summary>
        public Image GetImage(ProductImage id)
        {
            switch (id)
            {
                case ProductImage.AppIcon:
                    return LoadImage(ImageResourceName);
                case ProductImage.AboutPictureUri:
                    return LoadImage(GetAboutImageName());
                default:
                    return null;
            }
        }

        /// <summary>
        /// This method is virtual, so a subclass can override individual strings. A null from
        /// GetStringCore becomes an empty string here.
        /// </summary>
        public virtual string GetString(ProductInfoString id)
        {
            return GetStringCore(id) ?? string.Empty;
        }

        /// <summary>
        /// Only Alpha and Beta produce text, and other build types give an empty string. The space
        /// is added only when there is text. For example, (Beta, true) returns " Beta", and
        /// (Release, true) returns "".
        /// </summary>
        public static string FormatBuildType(BuildType buildType, bool prependSpace)
        {
            string buildTypeString = String.Empty;
            switch (buildType)
            {
                case BuildType.Alpha:
                    buildTypeString = "Alpha";
                    break;

                case BuildType.Beta:
                    buildTypeString = "Beta";
                    break;
            }
            if (prependSpace && buildTypeString.Length > 0)
                buildTypeString = " " + buildTypeString;

            return buildTypeString;
        }

        public static string FormatSeparator(bool prependSlash)
        {
            string editionString = string.Empty;
            if (prependSlash && editionString.Length > 0)
                editionString += "/";
            return editionString;
        }
    }
}
