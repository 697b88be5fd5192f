/*
 * Enumerations for program arguments and close-message targets, numbered from 0.
 */
namespace NorviDex.Business.Config
{
    public enum Args { Uninstall, Length };

    public enum CloseMessage
    {
        QuickBooks,
        Dashboard,
        QuickBooksAndDashboard
    }
}
