/*
 * Declares an asynchronous call that sends one shot with a session guid, an auth string and a
 * caller application, returning a string and honouring cancellation.
 */
using SelmeDex.Models;
using System.Threading;
using System.Threading.Tasks;

namespace SelmeDex.Apis
{
    public interface ISkillsChallengeApi<TSessionModel,TShotModel>
        where TSessionModel: Session<TSessionModel,TShotModel>, new()
        where TShotModel: Models.Shot<TSessionModel,TShotModel>, new()
    {
        Task<string> SendShotAsync(TShotModel shot, string guid, string auth, string callerApplication, CancellationToken token);
    }
}
