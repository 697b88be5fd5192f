/*
 * Shared enums for the sync program: plug-in processes, sync and upload states, QB and Milania
 * object kinds, error codes, company file status, and internal message and folder kinds. Most
 * members take implicit values counting up from the last explicit one, so inserting or reordering
 * a member changes the numbers of those after it. ErrorCodes mixes several numbering ranges in one
 * enum, and some of its names share a value.
 */
namespace NorviDex.Common
{
    public enum PlugInProcess
    {
        UI,
        Setting,
        History,
        Proxy,
        Reader,
        Writer,
        Import,
        Export,
        About,
        Tick
    };

    /// <summary>
    /// Success is 0, so a default or unset SyncStatus reads as Success rather than Pending.
    /// </summary>
    public enum SyncStatus
    {
        Success,
        Pending,
        Failure
    }

    public enum UploadStatusType
    {
        /// <summary>
        /// NotStart is -1, so default(UploadStatusType), which is 0, is Success rather than
        /// NotStart.
        /// </summary>
        NotStart = -1,
        Success = 0,//Upload Success
        Pending = 1//Upload Pending process
    }

    public enum QBType
    {
        /// <summary>
        /// Numbering starts at 1, so 0, the default value, has no name.
        /// </summary>
        Account = 1,
        Customer,
        Class,
        Bill,
        Check,
        /// <summary>
        /// Explicit values restart the count: ItemService is 6, then Vendor 7, Item 8 and Invoice
        /// 9. Numeric order is therefore not declaration order, and BillPaymentCheck at 10 is the
        /// highest.
        /// </summary>
        BillPaymentCheck = 10,
        ItemService = 6,
        Vendor,
        Item,
        Invoice
    }

    public enum MilaniaType
    {
        /// <summary>
        /// Account through Vendor run 1 to 7 with no gaps; 0 has no name.
        /// </summary>
        Account = 1,
        Customer,
        Department,
        Payable,
        Payment,
        Product,
        Vendor
    }

    /// <summary>
    /// Success and MilaniaOk are both 0, so turning 0 back into a name may give either one. The
    /// hex codes in the QB region run from 3030 (0x0BD6) to 3210 (0x0C8A).
    /// </summary>
    public enum ErrorCodes
    {
        /// <summary>
        /// Sits far below the other negative codes, so it does not collide with the -1 to -11
        /// range.
        /// </summary>
        DependencyIdMissing = -5050,
        Success = 0,
        Idle = -1,
        Failed = 2,

        #region UI error
        UILoginFail = 100001,
        UINoResponse = 100002,
        #endregion //UI error

        #region QB error
        NoPermissionToPerform = 100003,
        CharactersNotSupported = 100004,
        NoRecordFound = 100005,
        ErrorRecoverying = 100006,
        UIUserAccountLocked = 100007,
        ConfigFileBroken = 100008,
        /// <summary>
        /// The hex codes share this region with the decimal 100003 to 100008 codes and with 1000
        /// and 1010 below. Region markers do not affect numbering, so only the explicit values tell
        /// these groups apart.
        /// </summary>
        InvalidDateRange = 0x0BD6,
        ObjectNameConflict = 0x0C1C,
        ObjectNotFound = 0x0C30,
        CurrencyNotFound = 0x0C35,
        ParentReferenceNotFound = 0x0C3A,
        InvalidReference = 0x0C44,
        ObjectCanNotBeModified = 0x0C62,
        ObjectInUse = 0x0C67,
        ObjectCanNotBeAdded = 0x0C6C,
        OtherValidationError = 0x0C8A,

        InternalError = 1000,
        SystemNotAvailable = 1010,
        /// <summary>
        /// The small negative codes run -2 to -11 with -9 declared last. Idle takes -1, so no two
        /// of them collide.
        /// </summary>
        XMLError = -2,
        QBNotOpen = -3,
        MessageQBAccessDeny = -4,
        NoPermission = -5,
        MessageFileNotAccessible = -6,
        NotAutomaticallyLogin = -7,
        MessageModalDialogOpen = -8,

        ThreeWayMatchFailedMissingDimensionBill = -10,
        ThreeWayMatchFailedMissingDimensionIr = -11,
        /// <summary>
        /// Written as a negated hex literal, this is by far the lowest value in the enum.
        /// </summary>
        MessageServerSiderError = -0x7FFEFEFB,
        InteropServicesCOMException = -9,
        #endregion //QB error

        #region WAI error
        /// <summary>
        /// The members after WAIErrorStart count on from it: NullArgumentsInMapping 9101 through
        /// InvalidMappingHandlerId 9104.
        /// </summary>
        WAIErrorStart = 9100,
        NullArgumentsInMapping,
        ActionTypeIsInvalid,
        UnspportedActionType,
        InvalidMappingHandlerId,

        RemoteException = 9201,
        CannotInittializeServiceStub = 9301,
        /// <summary>
        /// Continues from 9301: ServiceStubIsNull 9302, CannotInitializeCertification 9303,
        /// CannotFindCertification 9304.
        /// </summary>
        ServiceStubIsNull,
        CannotInitializeCertification,
        CannotFindCertification,
        CannotCreateProxyForLogInterceptor = 9401,
        CannotParseXml = 9501,
        DocumentIsNull,

        /// <summary>
        /// Every member in this region falls strictly between WAIErrorStart (9100) and WAIErrorEnd
        /// (9600).
        /// </summary>
        WAIErrorEnd = 9600,
        #endregion //WAI error

        #region Export Error
        TimeOut = 200001,
        ExportFinished = 200002,
        #endregion //Export Error

        #region WAI error
        /// <summary>
        /// This has the same value as MilaniaInternalError (202). The two compare equal, and
        /// turning 202 back into a name may give either one.
        /// </summary>
        InternalErrorInWAI = 202,
        UnKnowException = 40000, // WAI Exceptions
        #endregion

        //Milania services' return codes
        MilaniaOk = 0,

        /// <summary>
        /// MilaniaLoginFailure through MilaniaOldVersion take 101–107. MilaniaResourceBusy is
        /// fixed at 110, so 108 and 109 are unused.
        /// </summary>
        MilaniaUnKnownClientName = 100,
        MilaniaLoginFailure,
        MilaniaNoPermissions,
        MilaniaInvalidSession,
        MilaniaAnotherSessionInprogress,
        MilaniaNoActiveUser,
        MilaniaAccountLocked,
        MilaniaOldVersion,
        MilaniaResourceBusy = 110,

        /// <summary>
        /// MilaniaInternalError becomes 202, which leaves 203 free for the explicit member after
        /// it.
        /// </summary>
        MilaniaInCompleteData = 201,
        MilaniaInternalError,

        MilaniaNoOrgInCurrentPod = 203,
    }

    /// <summary>
    /// A separate enum, so its -1 and 0 are not interchangeable with ErrorCodes.Idle and Success
    /// without a cast.
    /// </summary>
    public enum ErrorCodesProcessId
    {
        Errors = -1,
        NoRecords = 0
    }

    /// <summary>
    /// Syncing is 0, the value a field of this type holds before it is set.
    /// </summary>
    public enum CompanyFileStatus
    {
        Syncing,
        Opened,
        Closed
    }

    /// <summary>
    /// Without an access modifier this enum and UserFolders below are internal to their assembly.
    /// </summary>
    enum MessageType
    {
        LongPath,
        NoPermission,
        IllegalCharacters,
        LoginFail,
        Unknown
    }

    enum UserFolders
    {
        CurrentUser,
        LocalMachine,
        AppData        
    }
}
