using System;
using System.Globalization;
using Devart.Shell;
using Devart.SytaTor;


namespace ProductConfig
{
	internal sealed class ProductInfo2: ProductInfoBase
	{
		public ProductInfo2()
		{
			string productPath = "sytator/sql/documenter/";
			string devartRegionalDomainName = "www.devart.com/";
			string devartGlobalDomainName = "http://devart.com/";
			
			SetProductIds (new Guid("{2EBB8D53-69A2-4688-BC90-A98EDFA8B030}"),
				new Guid("{2287076C-5FBD-4B69-8ACE-8AA4562573F5}"), "100");
				
			// Regional addresses put the language prefix between the domain and the product path;
			// the ordering address leaves it out.
			SetHomePageUrl (devartRegionalDomainName + GetLanguagePrefix (true) + productPath);
			SetOrderingUrl (devartRegionalDomainName + productPath + "ordering.html");
			SetForumUrl ("http://forums.devart.com/" + GetLanguagePrefix (true) + "viewforum.php?f=33");
			// In the format, {0} receives the escaped product name and {1} the Version.
			string feedbackUrlFormat = devartGlobalDomainName + GetLanguagePrefix (true) + 
				productPath + "feedback/?pn={0}&pv={1}&s=2";
			// Spaces in the product name are escaped as %20 so the name stays one query value in
			// the feedback address.
			SetFeedbackUrl( string.Format(feedbackUrlFormat, GetProductName().Replace(" ", "%20"), Version, 
				CultureInfo.InvariantCulture) );
			SetProductCode("Devart.DocumenterSqlServer" + GetBuildTypeSuffix(BuildType, false));
			SetSupportUrl (devartRegionalDomainName + GetLanguagePrefix (true) + productPath + "support.html");
			SetBlogUrl ("http://blog.devart.com/category/sytator-sqlserver");
			SetProductPagePath ("sytator/sql/documenter");
			SetAdditionalUrl (null);
			Edition = "Standard";
			SetStudioUrl (devartRegionalDomainName +  "sytator/sql/studio/");
			SetLockedFeaturesRestrictionMessage(string.Format(SR.RestrictedFunctionalityMessage, "sytaTor Studio"));
			SetDocumentationUrl(string.Format("{0}{1}docs/", devartGlobalDomainName, productPath ));
		}

		public override string GetString(ProductInfoString stringCode)
		{
			if (stringCode == ProductInfoString.CopyrightFormat)
			{
				return string.Format(ServiceManager.Shell.LocaleInfo, Devart.Shell.StringsRes.DevartCopyrightFormat, new object[]
				{
					DateTime.Now.Year.ToString()
				});
			}
			return base.GetString(stringCode);
		}
	}
}
