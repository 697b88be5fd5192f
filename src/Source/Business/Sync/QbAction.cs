/*
 * Internal enum of four operations, Query 0 through Delete 3.
 */
namespace NorviDex.Source.Business.Sync
{
 
    enum QbAction
    {
      Query,
      Create,
      Update,
      Delete
    }
}
