/*
 * Flattened user record built from query columns: basic user fields, the user's contact, account
 * and login settings, and license limits and counts. With EntityDao, each result column fills the
 * property of the same name. A property whose column is missing from the query, or is NULL, keeps
 * its default, so the nullable fields read as null in both cases.
 */
using System;

namespace PELDEBEX.ServerCluster.Entity
{
    /// <summary>
    /// A user with its license, contact and role data, as the user queries give it.
    /// </summary>
    public class UserShort
    {
        public Guid Id { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public bool IsDisabled { get; set; }
        public bool IsRemoved { get; set; }
        /// <summary>
        /// Nullable, so NULL or a missing column reads as null, never DateTime.MinValue.
        /// </summary>
        public DateTime? LastLogin { get; set; }
        public DateTime? RegisterTime { get; set; }
        public int? LicenseStatus { get; set; }
        public Guid RoleId { get; set; }
        public Role Role { get; set; }
        public string RoleName { get; set; }

        // Contact of the user
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FullAddress { get; set; }
        public string PhoneNumber { get; set; }
        public string FilePath { get; set; }
        /// <summary>
        /// Nullable, so NULL reads as null rather than Guid.Empty.
        /// </summary>
        public Guid? ContactSystemId { get; set; }

        // Account
        public string AutoLoginKey { get; set; }
        /// <summary>
        /// Each key is paired with its own expiry time, as are ApiKey, ActivationKey and
        /// CloudEmailSyncApiKey below.
        /// </summary>
        public DateTime? AutoLoginExpiry { get; set; }
        public string ApiKey { get; set; }
        public DateTime? ApiKeyExpiry { get; set; }
        public string ActivationKey { get; set; }
        public DateTime? ActivationExpiry { get; set; }
        /// <summary>
        /// The bool? flags accept bit columns directly, or the text "1", "0", "True" or "False"
        /// through EntityDao.Convert.
        /// </summary>
        public bool? RequireDataMigration { get; set; }
        public int? LockoutStatus { get; set; }
        public int? PasswordFail { get; set; }
        public DateTime? LockoutExpiry { get; set; }
        public bool? InitialLogin { get; set; }
        public bool? RequirePasswordChange { get; set; }
        public bool? DisableForceChangePassword { get; set; }
        public bool? DelayPasswordChange { get; set; }
        public bool? TrustedService { get; set; }
        public bool? AutoExpireSession { get; set; }
        public bool? RequireSubscription { get; set; }
        public bool? CloudEmailSyncOnRefreshDone { get; set; }
        public string CloudEmailSyncApiKey { get; set; }
        public DateTime? CloudEmailSyncApiKeyExpiry { get; set; }
        public string TimeZoneInfoId { get; set; }
        public int? TimeZoneOffsetMinute { get; set; }
        public string LanguageId { get; set; }
        public string LocaleId { get; set; }

        // License
        public string ProductKey { get; set; }
        public string LicenseName { get; set; }
        public string LicenseGroup { get; set; }
        /// <summary>
        /// Fee is decimal?, which IsScalar accepts, so a numeric column of another type converts
        /// through ChangeType.
        /// </summary>
        public decimal? Fee { get; set; }
        public int? FreeTrialDays { get; set; }
        public int? LicenseDays { get; set; }
        public bool? DowngradeableLicense { get; set; }
        /// <summary>
        /// Limits and counts are int?; a wider integer column converts through ChangeType, which
        /// throws on overflow.
        /// </summary>
        public int? SyncLimit { get; set; }
        public int? SharingUserLimit { get; set; }
        public int? CommonDataLimit { get; set; }
        public int? PrivateContactLimit { get; set; }
        public int? PrivateCompanyLimit { get; set; }
        public int? PrivateProjectLimit { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public int? TrialDays { get; set; }
        public int? SyncCount { get; set; }
        public int? SharingCount { get; set; }
        public int? SystemLock { get; set; }
        public Guid? CreatedUserId { get; set; }

        /// <summary>
        /// Returns UserName, which is null when the query had no UserName column.
        /// </summary>
        public override string ToString()
        {
            return UserName;
        }
    }
}
