/*
 * Data-transfer shapes for account details. UserInfoDto groups general, personal and company
 * details into three nested classes. UserSidebarDto carries name, username, title and subscription
 * fields. Each nested group is created when its owner is constructed, and each string starts as
 * string.Empty. A new object therefore has no null groups or strings, while the nullable date and
 * taxpayer-type fields stay null until set.
 */
using Common.Shared.AccServices.Enums.Taxpayer;

namespace QuateNor.Shared.Models.Account
{
    public class UserInfoDto
    {
        public UserInfoGeneralDetails GeneralDetails { get; set; } = new UserInfoGeneralDetails();
        public UserInfoPersonalDetails PersonalDetails { get; set; } = new UserInfoPersonalDetails();
        public UserInfoCompanyDetails CompanyDetails { get; set; } = new UserInfoCompanyDetails();

        public class UserInfoPersonalDetails
        {
            /// <summary>
            /// Not nullable, so an unset marital status takes the enum's zero value rather than
            /// null.
            /// </summary>
            public Common.Shared.Scrapers.Enums.UserInfo.MaritalStatus MaritalStatus { get; set; }
            public string PhoneNumber { get; set; } = string.Empty;
            public string MobileNumber { get; set; } = string.Empty;
            public string Email { get; set; } = string.Empty;
            public string Email2 { get; set; } = string.Empty;
            public string IdentityNo { get; set; } = string.Empty;
            public bool IsAMKAOfficial { get; set; }
            public string DoyDescreption { get; set; } = string.Empty;
            public string AMKA { get; set; } = string.Empty;
            /// <summary>
            /// This address is separate from CompanyDetails.Address, and the two are set
            /// independently.
            /// </summary>
            public string Address { get; set; } = string.Empty;
        }
        public class UserInfoCompanyDetails
        {
            /// <summary>
            /// Null means no start date was set.
            /// </summary>
            public DateTime? StartDate { get; set; }
            public string Title { get; set; } = string.Empty;
            public string DoyDescpreption { get; set; } = string.Empty;
            public string BooksCategory { get; set; } = string.Empty;
            public string Address { get; set; } = string.Empty;
            public string VatScheme { get; set; } = string.Empty;
        }
        public class UserInfoGeneralDetails
        {
            /// <summary>
            /// Nullable, so a missing taxpayer type stays null instead of falling to the enum's
            /// zero member.
            /// </summary>
            public TaxpayerType? Type { get; set; }
            public string VatNumber { get; set; } = string.Empty;
            public string LongName { get; set; } = string.Empty;
        }
    }

    public class UserSidebarDto
    {
        public string Name { get; set; } = string.Empty;
        public string Username { get; set; } = string.Empty;
        public string Title { get; set; } = string.Empty;
        public string SubscriptionName { get; set; } = string.Empty;

        /// <summary>
        /// Null when no expiration date is set.
        /// </summary>
        public DateTime? ExpirationDate { get; set; }
    }
}
