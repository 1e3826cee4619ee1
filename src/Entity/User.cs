/*
 * User record holding identity, account state, login data, lockout counters and several key
 * strings, each key paired with a nullable expiry time; data access comes through UserBase.
 */
using System;

namespace PELDEBEX.ServerCluster.Entity
{
    public class User : UserBase
    {
        public Guid Id { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public bool IsDisabled { get; set; }
        public bool IsRemoved { get; set; }
        public DateTime? LastLogin { get; set; }
        public DateTime? RegisterTime { get; set; }
        /// <summary>
        /// A plain int whose values are not defined in this class.
        /// </summary>
        public int LicenseStatus { get; set; }
        public string AutoLoginKey { get; set; }
        public DateTime? AutoLoginExpiry { get; set; }
        public string ApiKey { get; set; }
        public DateTime? ApiKeyExpiry { get; set; }
        public string ActivationKey { get; set; }
        public DateTime? ActivationExpiry { get; set; }
        public bool RequireDataMigration { get; set; }
        /// <summary>
        /// Like LicenseStatus, an int whose meaning is not defined here; PasswordFail and
        /// LockoutExpiry sit beside it.
        /// </summary>
        public int LockoutStatus { get; set; }
        public int PasswordFail { get; set; }
        public DateTime? LockoutExpiry { get; set; }
        public bool InitialLogin { get; set; }
        public bool RequirePasswordChange { get; set; }
        public bool DisableForceChangePassword { get; set; }
        public bool DelayPasswordChange { get; set; }
        public bool TrustedService { get; set; }
        public bool AutoExpireSession { get; set; }
        public bool RequireSubscription { get; set; }
        public bool CloudEmailSyncOnRefreshDone { get; set; }
        /// <summary>
        /// Another key-and-expiry pair, like AutoLoginKey, ApiKey and ActivationKey.
        /// </summary>
        public string CloudEmailSyncApiKey { get; set; }
        public DateTime? CloudEmailSyncApiKeyExpiry { get; set; }
        /// <summary>
        /// The time zone is held both as an id string and as a minute offset; nothing in this class
        /// keeps the two in step.
        /// </summary>
        public string TimeZoneInfoId { get; set; }
        public int TimeZoneOffsetMinute { get; set; }
    }
}
