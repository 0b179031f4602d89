// Stand-in for the shell framework's product information: what the studio shows of the product
// (name, version, edition, links), the attribute an assembly names its product with, and the shell's
// texts.
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using Devart.Shell.Common.Utils;

namespace Devart.Shell
{
	public enum ProductInfoString
	{
		ProductName,
		Edition,
		ProductCode,
		CopyrightFormat,
		Product_HomePage_WW,
		Product_Buy_WW,
		Product_Forum_Url,
		Product_Feedback_WW,
		Product_Support_WW,
		Product_Blog_Url,
		Product_Page_Path,
		Product_Additional_Url,
		Product_Studio_Url,
		Product_Documentation_Url,
		LockedFeaturesRestrictionMessage,
		// The names an add-in's own product information (the add-in's AppProductInfo) answers.
		Company,
		CompanyWWW,
		ProductShortName,
		ProductLongName,
		ProductTitle,
		ProductTitleWithoutPrefix,
		BuildEdition,
		ProductHomepageUri,
		SupportAddress,
		WebSupportAddressUri,
		FeedbackUri,
		OrderUri,
		VersionAndBuildInfo,
		ProductNameSuffix,
		BuildNumberSuffix,
		ConfigurationSuffix,
		AboutTitle,
		DocumentationDirectoryName,
		RegistryKeystringApp,
		RegistryUserName,
		RegistryKeystringApp2,
		App2DataDirectoryName,
		SoftwareSuiteName,
		Options,
		LocalizationSuffix,
		Application,
		ProductUsageRestriction,
		AdvertisementTitle,
		// The add-in answers the copyright text under this name.
		ProductSupportMessage = CopyrightFormat
	}

	public enum ProductImage
	{
		AppIcon,
		AboutPictureUri
	}

	public enum BuildType
	{
		Release,
		Alpha,
		Beta
	}

	public interface IProductInfo
	{
		string GetString(ProductInfoString id);
		Icon Icon { get; }
		Version Version { get; }
		BuildType BuildType { get; }
	}

	/// <summary>
	/// Names the product of the assembly that carries it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly)]
	public sealed class ProductInfoAttribute : Attribute
	{
		public string ProductName { get; set; }
		public string ProductEdition { get; set; }
		public string ProductPrefix { get; set; }
		public string BuildType { get; set; }
		public string CompanyName { get; set; }
		public string ConfigFolderName { get; set; }
	}

	/// <summary>
	/// Product information read from the ProductInfoAttribute of the derived class's assembly,
	/// with the links and texts the derived class sets.
	/// </summary>
	public abstract class ProductInfoBase : IProductInfo
	{
		private readonly string[] strings = new string[Enum.GetValues(typeof(ProductInfoString)).Length];

		protected ProductInfoBase()
		{
			Assembly assembly = GetType().Assembly;
			ProductInfoAttribute attribute = (ProductInfoAttribute)Attribute.GetCustomAttribute(assembly, typeof(ProductInfoAttribute));
			Set(ProductInfoString.ProductName, attribute.ProductName);
			ConfigFolderName = attribute.ConfigFolderName;
			Version = assembly.GetName().Version;
		}

		public string ConfigFolderName { get; private set; }
		public Version Version { get; private set; }
		public BuildType BuildType { get { return BuildType.Release; } }

		public string Edition
		{
			get { return strings[(int)ProductInfoString.Edition]; }
			set { Set(ProductInfoString.Edition, value); }
		}

		public Icon Icon
		{
			get { return SystemIcons.Application; }
		}

		public virtual string GetString(ProductInfoString id)
		{
			return strings[(int)id] ?? string.Empty;
		}

		protected string GetProductName()
		{
			return GetString(ProductInfoString.ProductName);
		}

		private void Set(ProductInfoString id, string value)
		{
			strings[(int)id] = value;
		}

		/// <summary>
		/// Addresses given without a scheme are taken as http.
		/// </summary>
		private void SetUrl(ProductInfoString id, string url)
		{
			if (url != null && !url.StartsWith("http://") && !url.StartsWith("https://") && !url.StartsWith("mailto:"))
				url = "http://" + url;
			Set(id, url);
		}

		/// <summary>
		/// Accepted; nothing here asks for the product's ids.
		/// </summary>
		protected void SetProductIds(Guid productId, Guid registrationId, string registryKey)
		{
		}

		protected void SetProductCode(string code) { Set(ProductInfoString.ProductCode, code); }
		protected void SetHomePageUrl(string url) { SetUrl(ProductInfoString.Product_HomePage_WW, url); }
		protected void SetOrderingUrl(string url) { SetUrl(ProductInfoString.Product_Buy_WW, url); }
		protected void SetForumUrl(string url) { SetUrl(ProductInfoString.Product_Forum_Url, url); }
		protected void SetFeedbackUrl(string url) { SetUrl(ProductInfoString.Product_Feedback_WW, url); }
		protected void SetSupportUrl(string url) { SetUrl(ProductInfoString.Product_Support_WW, url); }
		protected void SetBlogUrl(string url) { SetUrl(ProductInfoString.Product_Blog_Url, url); }
		protected void SetProductPagePath(string path) { Set(ProductInfoString.Product_Page_Path, path); }
		protected void SetAdditionalUrl(string url) { SetUrl(ProductInfoString.Product_Additional_Url, url); }
		protected void SetStudioUrl(string url) { SetUrl(ProductInfoString.Product_Studio_Url, url); }
		protected void SetDocumentationUrl(string url) { SetUrl(ProductInfoString.Product_Documentation_Url, url); }
		protected void SetLockedFeaturesRestrictionMessage(string message) { Set(ProductInfoString.LockedFeaturesRestrictionMessage, message); }

		/// <summary>
		/// The site's pages are in one language here, so there is no language part in addresses.
		/// </summary>
		protected static string GetLanguagePrefix(bool appendSlash)
		{
			return string.Empty;
		}

		/// <summary>
		/// "Alpha" or "Beta", empty for a release.
		/// </summary>
		protected static string GetBuildTypeSuffix(BuildType buildType, bool prependSpace)
		{
			string suffix = buildType == BuildType.Release ? string.Empty : buildType.ToString();
			return prependSpace && suffix.Length > 0 ? " " + suffix : suffix;
		}
	}

	/// <summary>
	/// Texts of the shell.
	/// </summary>
	public static class StringsRes
	{
		public const string DevartCopyrightFormat = "Copyright © {0} Devart. All rights reserved.";
	}

	public static class StudioRes
	{
		public const string StartPageControl_filesContent_Text = "Recent Documents";
	}

	public static class ShellSR
	{
		public const string RefreshCmdText = "Refresh";
		public const string RefreshCmdTooltip = "Refresh";
	}

	public static class GlossaryRes
	{
		public const string YesButton = "&Yes";
		public const string NoButton = "&No";
		public const string PdfFileFilter = "PDF files (*.pdf)|*.pdf|All files (*.*)|*.*";
	}
}

namespace Devart.SytaTor
{
	public static class SR
	{
		public const string RestrictedFunctionalityMessage = "This feature is available in {0}.";
	}
}
