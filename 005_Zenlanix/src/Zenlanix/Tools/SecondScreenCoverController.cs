/*
 * Hides this object's CanvasGroup after a driving range scene becomes active and shows it again
 * when such a scene unloads. The match uses Contains, so both "AdditiveDrivingRange" and
 * "AdditiveDrivingRangeMobile" qualify. On activation, the fade-out waits for a one-second timer.
 * Without a CanvasGroup, both hooks do nothing.
 */
using System;
using Zenlanix.Tools.UI.Base;
using UniRx;

namespace Zenlanix.Tools
{
    public class SecondScreenCoverController : UITKControllerBase
    {
        private UnityEngine.CanvasGroup _canvasGroup;

        protected override void Awake()
        {
            base.Awake();
            TryGetComponent<UnityEngine.CanvasGroup>(out _canvasGroup);
        }

        protected override void OnSceneActivated(SceneLoadModel model)
        {
            if (!model.SceneId.Contains(SceneId.ADDITIVEDRIVINGRANGE_SCENE) || _canvasGroup == null)
                return;
            
            Observable
            .Timer(TimeSpan.FromSeconds(1))
            .Subscribe(x => _canvasGroup.FadeOutAndDisable(0.5f));
        }

        protected override void OnSceneUnloaded(string sceneId)
        {
            if (!sceneId.Contains(SceneId.ADDITIVEDRIVINGRANGE_SCENE) || _canvasGroup == null)
                return;

            _canvasGroup.FadeInAndEnable(0.5f);
        }
    }
}
