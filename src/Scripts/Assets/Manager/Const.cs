/*
 * Shared constants for the application: which organisation member roles may edit content or create
 * packages, the date formats to accept, an organisation id, an application version header name and
 * the PDF file extension.
 */
namespace TELTALIA
{
    using TELTALIA.Models;
    using System.Collections.Generic;
    public static class Const
    {
        /// <summary>
        /// Package creation is the narrower list below: ContentProvider may edit content but is
        /// absent from AllowCreatePackageForMemberType.
        /// </summary>
        public static List<OrganisationMemberType> AllowEditForMemberTypes = new List<OrganisationMemberType> { OrganisationMemberType.Admin, OrganisationMemberType.ContentManager, OrganisationMemberType.ContentProvider };
        public static List<OrganisationMemberType> AllowCreatePackageForMemberType = new List<OrganisationMemberType> { OrganisationMemberType.Admin, OrganisationMemberType.ContentManager };
        public static List<string> SupportedDateFormats = new List<string>() { "d. M. yyyy", "M. d. yyyy" };
        public static int DrillStoreOrganisationUid = 1;

        public const string ApplicationVersionHeaderName = "TELTALIA-Application-Version";

        public const string PdfFileExtension = "pdf";
    }
}
