/*
 * Stores two layouts for a RectTransform, one for PC and one for mobile, each a size delta and a
 * world position, and switches between them. Every instance joins a shared static list from
 * OnValidate, so the global toggle and global save can walk all resizers at once and drop
 * destroyed ones. The global platform is a static shared by all instances, and
 * SetEditingForPlatform copies it into each instance's own field. A stored layout is applied only
 * once its set flag is true, and SaveSettings raises that flag when it captures the live
 * RectTransform values.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.Tools
{
    [RequireComponent(typeof(RectTransform))]
    public class CrossPlatformResizer : MonoBehaviour
    {
        [HideInInspector]
        [SerializeField]
        private Vector2 SizeDeltaMobile;
        [HideInInspector]
        [SerializeField]
        private Vector3 PosMobile;

        [HideInInspector]
        [SerializeField]
        private Vector2 SizeDeltaPC;
        [HideInInspector]
        [SerializeField]
        private Vector3 PosPC;


        [HideInInspector]
        public bool MobileValuesSet = false;
        [HideInInspector]
        public bool PCValuesSet = false;

        public enum PlatformType
        {
            Mobile, PC
        }

        [HideInInspector]
        public PlatformType CurrentlyEditingFor;

        /// <summary>
        /// Editing platform shared across all resizers; TogglePlatformGlobal changes it and
        /// SetEditingForPlatform reads it.
        /// </summary>
        public static PlatformType GlobalCurrentlyEditingFor = PlatformType.PC;

        private static List<CrossPlatformResizer> resizers = new List<CrossPlatformResizer>();

        private void Start()
        {
            // Start selects PC and applies the stored PC layout without checking PCValuesSet,
            // unlike the toggle paths.
            CurrentlyEditingFor = PlatformType.PC;
            Resize();
        }

        private void Resize()
        {
            Vector2 sizeDelta = GetCurrentSizeDelta();
            Vector3 position = GetCurrentPosition();
            GetComponent<RectTransform>().sizeDelta = sizeDelta;
            GetComponent<RectTransform>().position = position;
        }

        private Vector2 GetCurrentSizeDelta()
        {
            if (CurrentlyEditingFor == PlatformType.PC)
            {
                return SizeDeltaPC;
            }
            else
            {
                return SizeDeltaMobile;
            }

        }
        private Vector3 GetCurrentPosition()
        {
            if (CurrentlyEditingFor == PlatformType.PC)
            {
                return PosPC;
            }
            else
            {
                return PosMobile;
            }

        }
        private bool CurrentValuesSet()
        {
            if (CurrentlyEditingFor == PlatformType.PC)
            {
                return PCValuesSet;
            }
            else
            {
                return MobileValuesSet;
            }
        }
        public void SetEditingForPlatform()
        {
            CurrentlyEditingFor = GlobalCurrentlyEditingFor;
            if (CurrentValuesSet())
            {
                Resize();
            }
            
        }

        public void OnValidate()
        {
            // Runs in the editor when the inspector changes or the object loads, and is the only
            // place where instances join the list used by the global methods.
            resizers.Add(this);
        }

        public bool HasUnsavedChanges()
        {
            // Unity's vector equality operators compare approximately, so tiny float drift between
            // the stored and live values does not count as a change.
            if (GetCurrentPosition() != GetComponent<RectTransform>().position || GetCurrentSizeDelta() != GetComponent<RectTransform>().sizeDelta)
            {
                return true;
            }
            return false;
        }

        public void TogglePlatform()
        {
            if (CurrentlyEditingFor == PlatformType.PC)
            {
                CurrentlyEditingFor = PlatformType.Mobile;
            }
            else
            {
                CurrentlyEditingFor = PlatformType.PC;
            }


            if (CurrentValuesSet())
            {
                Resize();
            }
        }

        public void TogglePlatformGlobal()
        {
            // Flips the global value based on this instance's current platform rather than the
            // static one, then pushes the result to every registered resizer.
            if (CurrentlyEditingFor == PlatformType.PC)
            {
                GlobalCurrentlyEditingFor = PlatformType.Mobile;
            }
            else
            {
                GlobalCurrentlyEditingFor = PlatformType.PC;
            }

            // Walks backwards so that RemoveAt on a destroyed entry, which Unity's overloaded ==
            // reports as null, does not shift items not yet visited.
            for (int i = resizers.Count - 1; i >= 0; i--)
            {
                if (resizers[i] == null)
                {
                    resizers.RemoveAt(i);
                }
                else
                {
                    resizers[i].SetEditingForPlatform();
                }
                
            }
        }


        public void SaveSettings(bool setStartingValues = false)
        {
            // With setStartingValues true, the mobile branch is skipped and the PC layout is
            // written even while editing mobile. With the flag false while editing Mobile, the
            // values go into the mobile fields and MobileValuesSet is set.
            if (CurrentlyEditingFor == PlatformType.Mobile && !setStartingValues)
            {
                SizeDeltaMobile = GetComponent<RectTransform>().sizeDelta;
                PosMobile = GetComponent<RectTransform>().position;
                MobileValuesSet = true;
            }
            else if (CurrentlyEditingFor == PlatformType.PC || setStartingValues)
            {
                SizeDeltaPC = GetComponent<RectTransform>().sizeDelta;
                PosPC = GetComponent<RectTransform>().position;
                PCValuesSet = true;
            }
        }

        public void SaveSettingsGlobal()
        {
            for (int i = resizers.Count - 1; i >= 0; i--)
            {
                if (resizers[i] == null)
                {
                    resizers.RemoveAt(i);
                }
                else
                {
                    resizers[i].SaveSettings();
                }

            }
        }
    }
}
