namespace NorviDex.Business.Sync
{
    /// <summary>
    /// States of the remote expense sync; the service reports them as these numbers.
    /// </summary>
    public enum ResultStatus
    {
        None,
        InProgress,
        Locked,
        Considered,
        Success,
        Failure
    }
}
