using System.Threading.Tasks;
using DataSystem;
using UnityEngine;
using Xunit;
using Zenlanix.UiManagment.PageComponents;

namespace Zenlanix.Tests
{
    [Collection(App.Name)]
    public class RecoveryPromptTests
    {
        private readonly AppScene _app;

        public RecoveryPromptTests(AppScene app) { _app = app; }

        private static void Wait(Task task) => AppScene.Wait(task.ContinueWith(done => { done.GetAwaiter().GetResult(); return true; }));

        [Fact]
        public void The_recovery_prompt_shows_after_an_unfinished_session()
        {
            _app.Main(() =>
            {
                // A player's session was started (the app records the quit as not done, as a bool's text) and never ended.
                var data = _app.Scene.Context.Container.Resolve<DataSystemFacade>();
                Wait(data.CreatePlayer("Recovery player", false, true));
                Wait(data.AddSessionToDbAndCloud(data.GetTempSession()));
                PlayerPrefs.SetString("LastQuit", false.ToString());

                // The next start's prompt: the page checks for the session a second after it starts.
                Object.FindObjectOfType<UIScreenCollector>().GetCanvas("Canvas-SessionRecovery").SetActive(true);
                var prompt = new GameObject("Prompt");
                prompt.SetActive(false);
                var page = prompt.AddComponent<SessionRecoveryPageComponent>();
                var child = new GameObject("childPanel");
                var blocker = new GameObject("blockerPanel");
                Host.BootstrapScene.Set(page, "childPanel", child);
                Host.BootstrapScene.Set(page, "blockerPanel", blocker);
                _app.Scene.Context.Container.Inject(page, System.Array.Empty<object>());
                prompt.SetActive(true);
                AppScene.Frames(120);
                Assert.True(child.activeSelf && blocker.activeSelf);
                Object.Destroy(prompt);
            });
        }
    }
}
