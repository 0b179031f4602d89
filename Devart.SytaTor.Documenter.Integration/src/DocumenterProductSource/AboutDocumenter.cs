/*
 * Fills the product information of an AppProductInfo base for the documenter through setter calls
 * in the constructor, then overrides one string lookup. The constructor builds its strings from
 * two host prefixes and one relative path. Several of them put the FormatSeparator(true) result
 * between the host and the path. GetString answers one id itself and passes every other id to the
 * base.
 */
using System;
using System.Globalization;
using Devart.Shell;
using ProductInfo;
namespace DocumenterProductSource
{
    internal sealed class AboutDocumenter : AppProductInfo
    {
        #region .ctor

        /// <summary>
        /// The attribute stops the JIT from inlining this constructor.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AboutDocumenter()
        {
            // The path ends in a slash so that the page names and subpaths appended to it below
            // form valid links.
            string documenterPath = "sytator/sql/documenter/";
            string wwwDevartcoComUrl = "www.vendor.example/";
            string devartcoComUrl = "http://vendor.example/";
            // The identifiers are fixed literals, so every instance reports the same values.
            this.SetProductIdentifiers(new Guid("{2EBB8D53-69A2-4688-BC90-A98EDFA8B030}"), new Guid("{2287076C-5FBD-4B69-8ACE-8AA4562573F5}"), "100");
            this.SetWebsiteUrl(wwwDevartcoComUrl + AppProductInfo.FormatSeparator(true) + documenterPath);
            this.SetReleaseNotesUrl(wwwDevartcoComUrl + documenterPath + "ordering.html");
            this.SetCopyrightNotice("http://forums.vendor.example/" + AppProductInfo.FormatSeparator(true) + "viewforum.php?f=33");
            // The {0} and {1} placeholders stay unfilled until the next call formats them, so any
            // literal brace added here would break string.Format.
            string sendErrorUrl  = devartcoComUrl + AppProductInfo.FormatSeparator(true) + documenterPath + "feedback/?pn={0}&pv={1}&s=2";
            // The title's spaces become %20 so the product name stays one query value in the
            // feedback link; the title and Version fill the pn and pv placeholders.
            this.SetDescription(string.Format(sendErrorUrl, this.GetTitle().Replace(" ", "%20"), Version, CultureInfo.InvariantCulture));
            // The platform string is a fixed prefix plus FormatBuildType(BuildType, false), so it
            // varies with the build type.
            this.SetPlatform("Devart.DocumenterSqlServer" + AppProductInfo.FormatBuildType(BuildType, false));
            this.SetHelpUrl(wwwDevartcoComUrl + AppProductInfo.FormatSeparator(true) + documenterPath + "support.html");
            this.SetTrademarkNotice("http://blog.vendor.example/category/sytator-sqlserver");
            this.SetCaption("sytator/sql/documenter");
            // The subtitle is deliberately set to null.
            this.SetSubtitle(null);
            this.Edition = "Standard";
            this.SetApplicationName(wwwDevartcoComUrl + "sytator/sql/studio/");
            // The resource text gets one format argument, so it may use only {0}; a higher
            // placeholder index throws FormatException.
            this.SetLockedFeaturesRestrictionMessage(string.Format(Devart.SytaTor.SR.RestrictedFunctionalityMessage, "sytaTor Studio"));
            // No separator is inserted here: the scheme prefix, documenterPath and docs/ are
            // joined directly.
            this.SetSlogan(string.Format("{0}{1}docs/", devartcoComUrl, documenterPath));
        }
        #endregion

        #region Overriden methods

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string GetString(ProductInfoString id)
        {
            // The year is read from DateTime.Now on each call and formatted with the shell's
            // locale, so the text follows the current year.
            if (id == ProductInfoString.ProductSupportMessage)
                return string.Format(ServiceManager.Shell.LocaleInfo, StringsRes.DevartCopyrightFormat, DateTime.Now.Year.ToString());
            else
            {
                // Every other id uses the base lookup unchanged.
                return base.GetString(id); 
            }
        }
        #endregion
    }
}
