using SytaTra.Models.Account;
using System;
using System.Threading.Tasks;

namespace SytaTra.Services.Interfaces
{
    /// <summary>
    /// AccountService's public surface.
    /// </summary>
    public interface IAccountService
    {
        Task RegisterAsync(RegisterParams registerParams);

        Task<LoginResult> LoginAsync(LoginParams loginParams);

        Task<ForgotPasswordResult> ForgotPasswordAsync(ForgotPasswordParams forgetPasswordParams);

        Task<GetUserInfoResult> GetUserInfoAsync(GetUserInfoParams getUserInfoParams);

        Task UpdateUserAsync(UpdateUserParams updateUserParams);

        Task<string> KeepAliveAuthTokenAsync(Guid authorizationToken);

        /// <summary>
        /// GetUserRoles and GetUserAvatarUrl lack the Async suffix but still return tasks that must
        /// be awaited.
        /// </summary>
        Task<GetUserRolesResult> GetUserRoles(Guid authorizationToken);

        Task<string> GetUserAvatarUrl(Guid authorizationToken);

        Task<string> UploadUserAvatarAsync(UpdateUserAvatarParams updateUserAvatarParams);
    }
}
