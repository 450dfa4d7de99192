namespace TELTALIA.Models
{
    /// <summary>
    /// The user's membership in an organisation (portal).
    /// </summary>
    public class MemberInOrganisation
    {
        public int OrganisationUid { get; set; }
        public string OrganisationName { get; set; }
        public OrganisationMemberType MemberType { get; set; }
        /// <summary>Colours as "#RRGGBB".</summary>
        public string OrganisationBackgroundColor { get; set; }
        public string OrganisationPackageColor { get; set; }
    }
}
