/*
 * Holds the shot tree's row mode and its chosen shot parameter, and reacts to option indices
 * picked in a dropdown. Index 0 cycles the mode and announces edit mode, and index 1 hands the
 * chosen parameter, as an int, to an event raiser. The parameter selection travels through the
 * ShotDataDisplay overrides as a one-element list.
 */
using System.Collections.Generic;
using Zenlanix.MonoBehaviours;
using Zenlanix.ShotTree.Models;
using Zenlanix.UnitDisplay;
using TMPro;
using UnityEngine;

namespace Zenlanix.ShotTree {
    public class ShotTreeOptionsController : ShotDataDisplay {
        [SerializeField]
        private TMP_Dropdown dropDown;
        [SerializeField]
        private DataSelectorEventRaiser eventRaiser;
        
        public event ToggleShotTreeEdit OnShotTreeEditMode;

        public enum RowMode {
            Comparison, Edit
        }
        [SerializeField]
        private RowMode shotTreeMode;

        public event ChangeChosenParameter OnChangeChosenParameter;
        [SerializeField]
        private ShotParameter chosenParameter;
        // Start is called before the first frame update
        void Start() {
        }

        public bool InEditMode { get { return this.shotTreeMode == RowMode.Edit; } }

        public delegate void ToggleShotTreeEdit(bool edit);
        public void ChooseOptions(int chosen) {
            if (chosen == 0) {
                // Cycles through the enum: Comparison (0) + 1 gives Edit, and Edit (1) + 1 gives
                // 2, which is past Edit and wraps back to Comparison.
                this.shotTreeMode += 1;
                if (this.shotTreeMode > RowMode.Edit)
                this.shotTreeMode = RowMode.Comparison;
                OnShotTreeEditMode?.Invoke(InEditMode);
            }
            else if (chosen == 1)
            {
                eventRaiser.eventToRaise.sentInt = (int)GetChosenParameter;
                eventRaiser.RaiseEvent();
            }
        }

        public delegate void ChangeChosenParameter(ShotParameter param);

        public ShotParameter GetChosenParameter {
            get {
                return chosenParameter;
            }
        }

        public override List<ShotParameter> SendDataSelection() {
            return new List<ShotParameter>() { chosenParameter };
        }

        public override void ReceiveDataSelection(List<ShotParameter> parameters) {
            // An empty list leaves the current parameter unchanged and raises no event, and only
            // the first entry is used.
            if (parameters.Count > 0) {
                chosenParameter = parameters[0];
                OnChangeChosenParameter?.Invoke(chosenParameter);
            }
        }
    }
}
