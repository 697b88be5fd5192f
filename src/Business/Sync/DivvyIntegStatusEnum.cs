/*
 * Status values none, in_progress, success and failure, numbered 0 to 3.
 */
namespace NorviDex.Business.Sync
{
    public enum DivvyIntegStatusEnum
    {
        none,
        in_progress,
        success,
        failure
    }
}
