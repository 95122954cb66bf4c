/*
 * Scene model that asks SceneCoordinator to make its scene the active scene once loading finishes.
 */
using Zenlanix;
using UniRx;

namespace Zenlanix.Tools.Models
{
    public class MainSceneModel : SceneLoadModel
    {
        public MainSceneModel()
        {
            SetActive = true;
        }
    }
}
