-- The tables and columns the library reads and writes (T-SQL, plainest form).

CREATE TABLE Contact (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    FirstName nvarchar(400),
    LastName nvarchar(400),
    UserId uniqueidentifier,
    OwnerId uniqueidentifier,
    IsDisabled bit,
    IsRemoved bit,
    CreatedOn datetime,
    CreatedBy uniqueidentifier,
    ModifiedOn datetime,
    ModifiedBy uniqueidentifier,
    RequireReIndex bit,
    RequireCheckReIndex bit,
    Revision nvarchar(400),
    IndexUpdateTime datetime
);

CREATE TABLE Company (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    Name nvarchar(400),
    Homepage nvarchar(400),
    OwnerId uniqueidentifier,
    IsDisabled bit,
    IsRemoved bit,
    IsPurchased bit,
    Priority int,
    LastActivityTime datetime,
    CreatedOn datetime,
    CreatedBy uniqueidentifier,
    ModifiedOn datetime,
    ModifiedBy uniqueidentifier,
    RequireReIndex bit,
    RequireCheckReIndex bit,
    Revision nvarchar(400),
    IndexUpdateTime datetime
);

CREATE TABLE Category (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    Name nvarchar(400),
    Path nvarchar(400),
    ParentId uniqueidentifier,
    UserId uniqueidentifier,
    IsRemoved bit,
    CreatedOn datetime,
    CreatedBy uniqueidentifier,
    ModifiedOn datetime,
    ModifiedBy uniqueidentifier,
    IndexUpdate nvarchar(50),
    RequireReIndex bit,
    RequireCheckReIndex bit,
    Revision nvarchar(400),
    IndexUpdateTime datetime
);

CREATE TABLE CategoryIndex (
    Id uniqueidentifier NOT NULL PRIMARY KEY
);

CREATE TABLE Project (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    Name nvarchar(400),
    TicketId nvarchar(400),
    OwnerId uniqueidentifier,
    TypeId uniqueidentifier,
    Status int,
    Priority int,
    StartDate datetime,
    DueDate datetime,
    PercentComplete int,
    AllowEditStatus bit,
    AllowEditPercentComplete bit,
    AllowEditAll bit,
    AllowItemPanels bit,
    PropertyId uniqueidentifier,
    IsDisabled bit,
    IsRemoved bit,
    Timestamp datetime,
    CreatedOn datetime,
    CreatedBy uniqueidentifier,
    ModifiedOn datetime,
    ModifiedBy uniqueidentifier,
    RequireReIndex bit,
    Revision nvarchar(400),
    IndexUpdateTime datetime
);

CREATE TABLE ProjectIndex (
    Id uniqueidentifier,
    ProjectId uniqueidentifier,
    Revision nvarchar(400)
);

CREATE TABLE ProjectProperty (
    Id uniqueidentifier NOT NULL PRIMARY KEY
);

CREATE TABLE SharedEntity (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    CategoryId uniqueidentifier,
    EntityType nvarchar(50),
    EntityId uniqueidentifier,
    UserId uniqueidentifier,
    SharedWith uniqueidentifier,
    IsRemoved bit,
    CreateTime datetime,
    Timestamp datetime
);

CREATE TABLE Role (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    RoleName nvarchar(400)
);

CREATE TABLE [User] (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    UserName nvarchar(400),
    Email nvarchar(400),
    IsDisabled int,
    IsRemoved bit,
    LastLogin datetime,
    RegisterTime datetime,
    LicenseStatus int,
    AutoLoginKey nvarchar(400),
    AutoLoginExpiry datetime,
    ApiKey nvarchar(400),
    ApiKeyExpiry datetime,
    ActivationKey nvarchar(400),
    ActivationExpiry datetime,
    RequireDataMigration int,
    LockoutStatus int,
    PasswordFail int,
    LockoutExpiry datetime,
    InitialLogin int,
    RequirePasswordChange int,
    DisableForceChangePassword int,
    DelayPasswordChange int,
    TrustedService int,
    AutoExpireSession int,
    RequireSubscription int,
    CloudEmailSyncOnRefreshDone int,
    CloudEmailSyncApiKey nvarchar(400),
    CloudEmailSyncApiKeyExpiry datetime,
    TimeZoneInfoId nvarchar(400),
    TimeZoneOffsetMinute int
);

CREATE TABLE EntityRelation (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    LeftType nvarchar(50),
    LeftId uniqueidentifier,
    RightType nvarchar(50),
    RightId uniqueidentifier,
    RightId2 uniqueidentifier,
    Type nvarchar(50),
    IsRemoved bit,
    CreateTime datetime
);

CREATE TABLE ClipadContactHeader (
    Id uniqueidentifier NOT NULL,
    UserId uniqueidentifier NOT NULL,
    ClipadId nvarchar(400),
    LastSync datetime,
    PRIMARY KEY (Id, UserId)
);

CREATE TABLE ClipadProjectHeader (
    Id uniqueidentifier NOT NULL,
    ProjectId uniqueidentifier,
    UserId uniqueidentifier NOT NULL,
    ClipadId nvarchar(400),
    LastSync datetime,
    IsRemoved bit,
    PRIMARY KEY (Id, UserId)
);

CREATE TABLE GoogleContactHeader (
    Id uniqueidentifier NOT NULL,
    UserId uniqueidentifier NOT NULL,
    EmailAddress nvarchar(400) NOT NULL,
    GoogleId nvarchar(400),
    LastSync datetime,
    IsDeleted bit,
    PRIMARY KEY (Id, UserId, EmailAddress)
);

CREATE TABLE ContactSyncExclusion (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    UserId uniqueidentifier,
    EntityId uniqueidentifier,
    ExcludeAdd bit,
    ExcludeDelete bit,
    ExcludeUpdate bit,
    IsRemoved bit
);

CREATE TABLE ContactSyncOutlookExclusion (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    UserId uniqueidentifier,
    EntityId uniqueidentifier,
    ExcludeAdd bit,
    ExcludeDelete bit,
    ExcludeUpdate bit,
    IsRemoved bit
);

CREATE TABLE CategorySyncExclusion (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    UserId uniqueidentifier,
    EntityId uniqueidentifier,
    ExcludeAdd bit,
    ExcludeDelete bit,
    ExcludeUpdate bit,
    IsRemoved bit
);

CREATE TABLE CategorySyncOutlookExclusion (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    UserId uniqueidentifier,
    EntityId uniqueidentifier,
    ExcludeAdd bit,
    ExcludeDelete bit,
    ExcludeUpdate bit,
    IsRemoved bit
);

CREATE TABLE ClipadContactSyncExclusion (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    UserId uniqueidentifier,
    EntityId uniqueidentifier,
    ExcludeAdd bit,
    ExcludeDelete bit,
    ExcludeUpdate bit,
    IsRemoved bit
);

CREATE TABLE ClipadContactSyncClipadExclusion (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    UserId uniqueidentifier,
    EntityId uniqueidentifier,
    ExcludeAdd bit,
    ExcludeDelete bit,
    ExcludeUpdate bit,
    IsRemoved bit
);

CREATE TABLE ClipadProjectSyncExclusion (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    UserId uniqueidentifier,
    EntityId uniqueidentifier,
    ExcludeAdd bit,
    ExcludeDelete bit,
    ExcludeUpdate bit,
    IsRemoved bit
);

CREATE TABLE ClipadProjectSyncClipadExclusion (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    UserId uniqueidentifier,
    EntityId uniqueidentifier,
    ExcludeAdd bit,
    ExcludeDelete bit,
    ExcludeUpdate bit,
    IsRemoved bit
);

CREATE TABLE ProjectSyncExclusion (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    UserId uniqueidentifier,
    EntityId uniqueidentifier,
    ExcludeAdd bit,
    ExcludeDelete bit,
    ExcludeUpdate bit,
    IsRemoved bit
);

CREATE TABLE GoogleContactSyncExclusion (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    UserId uniqueidentifier,
    EntityId uniqueidentifier,
    ExcludeAdd bit,
    ExcludeDelete bit,
    ExcludeUpdate bit,
    IsRemoved bit
);

CREATE TABLE GoogleContactSyncGoogleExclusion (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    UserId uniqueidentifier,
    EntityId uniqueidentifier,
    ExcludeAdd bit,
    ExcludeDelete bit,
    ExcludeUpdate bit,
    IsRemoved bit
);

CREATE TABLE ProjectAutoItem (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    IsRemoved bit
);

CREATE TABLE ProjectAutoItemToType (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    AutoItemId uniqueidentifier,
    TypeId uniqueidentifier,
    IsRemoved bit
);

CREATE TABLE ProjectCategory (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    CategoryName nvarchar(400)
);

CREATE TABLE PropertyRelation (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    LeftType nvarchar(50),
    LeftId uniqueidentifier,
    RightType nvarchar(50),
    RightId uniqueidentifier,
    IsDefault bit,
    IsRemoved bit
);

CREATE TABLE EmailAddress (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    Email nvarchar(400),
    Value nvarchar(400),
    ValueCategory nvarchar(50),
    ValueAdditionalCategory nvarchar(50),
    IsPreferred bit,
    IsDefault bit,
    IsRemoved bit
);

CREATE TABLE EmailAddressProperty (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    UserId uniqueidentifier,
    EntityId uniqueidentifier,
    Value nvarchar(400),
    ValueCategory nvarchar(50),
    ValueAdditionalCategory nvarchar(50),
    IsPreferred bit
);

CREATE TABLE PostAddress (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    FullAddress nvarchar(400),
    Street1 nvarchar(400),
    Street2 nvarchar(400),
    Street3 nvarchar(400),
    Street4 nvarchar(400),
    City nvarchar(400),
    Region nvarchar(400),
    Zip nvarchar(50),
    Country nvarchar(400),
    Label nvarchar(400),
    IsDefault bit,
    IsRemoved bit
);

CREATE TABLE IMAccount (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    EntityType nvarchar(50),
    EntityId uniqueidentifier,
    Skype nvarchar(400),
    Facebook nvarchar(400),
    Twitter nvarchar(400),
    LinkedIn nvarchar(400)
);

CREATE TABLE ProjectType (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    Name nvarchar(400),
    IconIndex int
);

CREATE TABLE GoogleContactHeaderEmailAddress (
    Header_Id uniqueidentifier,
    UserId uniqueidentifier,
    EmailAddress nvarchar(400)
);

CREATE TABLE UserLicense (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    LicenseTypeId uniqueidentifier,
    Role nvarchar(50),
    ExpiryDate datetime,
    TrialDays int,
    ProductKey nvarchar(400),
    LanguageId nvarchar(50),
    CreatedUserId uniqueidentifier
);

CREATE TABLE LicenseType (
    LicenseId uniqueidentifier,
    LicenseName nvarchar(400),
    LicenseGroup nvarchar(50),
    Fee int,
    FreeTrialDays int,
    LicenseDays int,
    DowngradeableLicense int,
    SyncLimit int,
    SharingUserLimit int,
    CommonDataLimit int,
    PrivateContactLimit int,
    PrivateCompanyLimit int,
    PrivateProjectLimit int
);

CREATE TABLE LanguageLocale (
    LanguageId nvarchar(50),
    LocaleId nvarchar(50),
    IsDefault bit
);

CREATE TABLE Email (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    Email nvarchar(400),
    ParentId uniqueidentifier,
    RightId uniqueidentifier,
    IsDefault bit,
    IsRemoved bit
);

CREATE TABLE PhoneNumber (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    PhoneNumber nvarchar(50)
);

CREATE TABLE Image (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    FilePath nvarchar(400),
    IsDefault bit
);
