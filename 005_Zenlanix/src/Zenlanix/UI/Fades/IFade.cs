/*
 * Fade behaviour: run the fade, hide, and unlock once the fade is finished.
 */
namespace Zenlanix.UI.Fades
{
    internal interface IFade
    {
        void FadeOnRun();
        void Hide();
        void UnlockAfterFade();
    }
}
