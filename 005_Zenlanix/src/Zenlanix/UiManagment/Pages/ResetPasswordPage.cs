/*
 * Sends forgot-password requests through the network manager and reports the outcome by raising
 * OnResetPasswordEvent with an AuthState value. Both network callbacks are queued onto Unity's
 * main thread through UnityMainThreadDispatcher before the event is raised. The page destroys
 * itself when either settings screen opens, and logs out first if the licensing page is active.
 */
using System;
using DG.Tweening;
using Zenlanix.EventSystem;
using SytaTra.Models.Account;
using Zenlanix.Tools;

namespace Zenlanix.UiManagment.Pages
{
    public class ResetPasswordPage : BasePage
    {
        public ResetPasswordPage(IUiManager uiManager) : base(uiManager)
        {
        }

        public override void Initialize()
        {
            // Opening either the settings or the device settings screen closes this page through
            // DestroyPage.
            base.Initialize();
            EventManager.Instance.GetEvent<OnSettingsOpenEvent>().simpleEvent += DestroyPage;
            EventManager.Instance.GetEvent<OnDeviceSettingsOpenEvent>().simpleEvent += DestroyPage;
        }

        public override void Dispose()
        {
            base.Dispose();
            EventManager.Instance.GetEvent<OnSettingsOpenEvent>().simpleEvent -= DestroyPage;
            EventManager.Instance.GetEvent<OnDeviceSettingsOpenEvent>().simpleEvent -= DestroyPage;
        }

        public void SendResetPassword(string email)
        {
            // The response content is ignored; both outcomes reach listeners only as
            // AuthState.Success or AuthState.Fail cast to int.
            ServiceLocator.Instance.NetworkManager.ForgotPassword(new ForgotPasswordParams
                                                           {
                                                                   EmailAddress = email
                                                           },
                                                           (response) =>
                                                           {
                                                               UnityMainThreadDispatcher.Instance().Enqueue(async () =>
                                                               {
                                                                   EventManager.Instance.InvokeInt<OnResetPasswordEvent>((int)AuthState.Success);
                                                               });
                                                           },
                                                           () =>
                                                           {
                                                               UnityMainThreadDispatcher.Instance().Enqueue(async () =>
                                                               {
                                                                   EventManager.Instance.InvokeInt<OnResetPasswordEvent>((int)AuthState.Fail);
                                                               });
                                                           }
                                                          );
        }
        
        public void SendResetPassword(string email, Action success, Action error = null)
        {
            // Sends the same request, but after raising the event on the main thread it also calls
            // the caller's success or error callback. Either callback may be null and is then
            // skipped.
            ServiceLocator.Instance.NetworkManager.ForgotPassword(new ForgotPasswordParams
                                                                  {
                                                                      EmailAddress = email
                                                                  },
                                                                  (response) =>
                                                                  {
                                                                      UnityMainThreadDispatcher.Instance().Enqueue(async () =>
                                                                                                                   {
                                                                                                                       EventManager.Instance.InvokeInt<OnResetPasswordEvent>((int)AuthState.Success);
                                                                                                                       success?.Invoke();
                                                                                                                   });
                                                                  },
                                                                  () =>
                                                                  {
                                                                      UnityMainThreadDispatcher.Instance().Enqueue(async () =>
                                                                                                                   {
                                                                                                                       EventManager.Instance.InvokeInt<OnResetPasswordEvent>((int)AuthState.Fail);
                                                                                                                       error?.Invoke();
                                                                                                                   });
                                                                  }
                                                                 );
        }

        private void DestroyPage()
        {
            // OnLogoutEvent is raised before the page is destroyed, but only while LicensingPage
            // is active; otherwise the page is simply destroyed.
            if (_uiManager.CheckActive<LicensingPage>())
            {
                EventManager.Instance.GetEvent<OnLogoutEvent>().Invoke();
            }

            _uiManager.DestroyPage<ResetPasswordPage>();
        }
    }
}
