// The outcome of a password reset request that ResetPasswordPage sends with OnResetPasswordEvent; ResetPasswordPageComponent reads the number as its MessageType.
using Zenlanix.UiManagment.PageComponents;

namespace Zenlanix.UiManagment.Pages
{
    public enum AuthState
    {
        Success = ResetPasswordPageComponent.MessageType.EmailSent,
        Fail = ResetPasswordPageComponent.MessageType.NoConnection
    }
}
