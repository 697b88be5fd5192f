/*
 * Markers for stages of a sync run, mostly start/end pairs. They are numbered in declaration order
 * from unset (0) to syncEnd (24), so inserting a member renumbers every one after it.
 */
namespace NorviDex.Business.Sync
{
    public enum SyncPhase
    {
        unset,
        syncStart,
        qbInitStart,
        qbInitEnd,
        validateQbFileStart,
        validateQbFileEnd,
        fenlerioInitStart,
        fenlerioInitEnd,
        recoveryStart,
        recoveryEnd,
        uploadQueryQb,
        uploadUpdateFenlerio,
        uploadEnd,
        DivvySyncInitStart,
        DivvySyncInitEnd,
        DivvySyncEnd,
        downloadQueryFenlerio,
        downloadUpdateQb,
        downloadConfirmFenlerio,
        downloadEnd,
        updatesStart,
        updatesEnd,
        shutdownStart,
        shutdownEnd,
        syncEnd
    }
}
