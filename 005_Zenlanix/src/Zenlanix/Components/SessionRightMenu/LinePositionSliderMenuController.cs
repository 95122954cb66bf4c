/*
 * A slider form of the line-position sub-menu. Each slider change is stored in the model's
 * FloatValue and passed to the action handler. A reset from the data source tweens the slider back
 * to 0 over one second with a cubic ease-out.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.Components.SessionRightMenu
{
    public class LinePositionSliderMenuController : LinePositionSubMenuButtonController
    {
        [SerializeField] private Slider _slider;
        
        protected override void Awake()
        {
            base.Awake();

            _slider.onValueChanged.AsObservable().Subscribe((value) =>
            {
                OnSliderValueChange(value);
            }).AddTo(this);
            
            _dataSource.OnResetSelectedObservable.Subscribe(delegate {  OnResetSelected();}).AddTo(this);
        }

        private void OnResetSelected()
        {
            // The tween writes slider.value on every step, and each write fires onValueChanged.
            // The handler therefore receives every intermediate value on the way to 0, not only
            // the final one.
            DOTween.To(x => _slider.value = x, _slider.value, 0, 1).SetEase(Ease.OutCubic).SetAutoKill();
        }

        private void OnSliderValueChange(float value)
        {
            _model.FloatValue = value;
            _actionHandler.OnLinePositionChange(this);
        }
    }
}
