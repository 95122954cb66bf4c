/*
 * Zenject installer for the left menu: it binds LeftMenuCoordinator through BindCoordinator and
 * registers the serialized LeftMenuController instance under itself and all its interfaces, so the
 * coordinator's constructor can receive it.
 */
using DataSystem;
using DG.Tweening;
using static PRIBEVIO.StatusData;
using SelmeDex;
using FSXPro;
using Zenlanix;
using Zenlanix.Base;
using Zenlanix.Repositories;
using Zenlanix.Saving;
using Zenlanix.SDK;
using UniRx;
using UnityEngine;
using Zenject;

namespace Zenlanix.Tools.Components.LeftMenu
{
    public class LeftMenuInstaller : PrefabInstallerBase
    {
        [SerializeField]
        LeftMenuController _viewController;
        
        public override void InstallBindings()
        {
            this.BindCoordinator<LeftMenuCoordinator>();
            
            Container
                .BindInterfacesAndSelfTo<LeftMenuController>()
                .FromInstance(_viewController);
        }
    }
}
