/*
 * Scene model that keeps the base SceneLoadModel defaults; SceneCoordinator uses it for the UI
 * scene.
 */
using Zenlanix;
using UniRx;

namespace Zenlanix.Tools.Models
{
    public class UISceneModel : SceneLoadModel
    {
    }
}
