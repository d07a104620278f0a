/*
 * Session contract: synchronous login and logout, awaitable refresh.
 */
using System.Threading.Tasks;

namespace QuateNor.Client.Services.Interfaces
{
    public interface ISessionHandler
    {
        void Login();
        void Logout();
        Task RefreshSession();
    }
}
