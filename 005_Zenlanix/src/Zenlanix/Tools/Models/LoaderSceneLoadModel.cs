/*
 * Scene model whose Initialize reports success at once by pushing true into the inherited
 * initialized subject synchronously. A load that waits for initialization therefore continues
 * immediately.
 */
using Zenlanix;
using UniRx;

namespace Zenlanix.Tools.Models
{
    public class LoaderSceneLoadModel : SceneLoadModel
    {
        public override void Initialize()
        {
            Observable.Create<Unit>(observer =>
            {
               _onInitializedSubject.OnNext(true);
               observer.OnNext(Unit.Default);
               observer.OnCompleted();
               return Disposable.Empty;
            }).Subscribe();
        }
    }
}
