/*
 * Answers whether a performance session is selected, given either the session object or its id.
 */
namespace Data.Session.UI
{
    public interface ISessionButtonDataSource
    {
        bool IsSessionSelected(PerformanceSession session);
        bool IsSessionSelectedById(int id);
    }
}
