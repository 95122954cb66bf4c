/*
 * Holds the currently selected ShotParameter, seeded from the saved shot-tree config when the
 * object is constructed, and raises OnShotParameterSet whenever SetShotParameter changes it. It
 * also forwards tree expansion requests to the global OnShotTreeResizeEvent.
 */
using System;
using Zenlanix.Saving;
using Zenlanix.UnitDisplay;
using Zenlanix.EventSystem;

namespace Zenlanix.PathTree.EventContainers
{
    public class ShotParameterEventSetter
    {
        public ShotParameter currentParameterSelection { get; private set; }

        public event EventContainer.OnSetShotParameter OnShotParameterSet;

        public ShotParameterEventSetter()
        {
            Initialize();
        }

        public void Initialize()
        {
            var configDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel( SystemGuids.ShotTreeConfig ) as ShotTreeConfigDataModel;
            currentParameterSelection = configDataModel.AvgParameter;
        }

        /// <summary>
        /// Set the currently selected parameter via the ShotParameter enum index
        /// </summary>
        /// <param name="parameter">Parameter enum as integer</param>
        public void SetShotParameter( int parameter )
        {
            // Accepts values from 0 up to the count of ShotParameter values minus one. For
            // example, with five values, an input of 5 or -1 throws before any state changes.
            if ( parameter < 0 || parameter >= Enum.GetValues( typeof( ShotParameter ) ).Length )
                throw new IndexOutOfRangeException( $"{nameof( parameter )} (={parameter}) is not within the range of {nameof( ShotParameter )}" );

            ShotParameter shotParameter = ( ShotParameter )parameter;
            currentParameterSelection = shotParameter;

            // Listeners run after the selection is stored, so reading currentParameterSelection
            // inside a handler returns the new value.
            OnShotParameterSet?.Invoke( shotParameter );
        }

        public void SetShotTreeExpanded( bool expanded, bool motion = false )
        {
             EventSystem.EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().InvokeExpansion( expanded, motion );
        }
    }
}
