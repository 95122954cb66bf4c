/*
 * Loads a scene from a model and unloads one by its string id.
 */
namespace Zenlanix.Tools
{
	public interface ISceneActionHandler
	{
		void LoadScene(SceneLoadModel model);
		void UnloadScene(string sceneId);
	}
}
