/*
 * During BaseSubpage construction it finds a content transform under the root and initializes the
 * language visualizer and controller found there.
 */
using UnityEngine;

namespace Zenlanix.UiManagment.SubPages
{
    public class LanguageSettingsSubpage : BaseSubpage
    {
        private LanguageController languageController;
        private LanguageSettingVisualizer languageSettingVisualizer;

        public LanguageSettingsSubpage(GameObject subpage): base(subpage) {}

        public override void InitializeAsync()
        {
            // The content is the first child of the root's first child, so both levels must exist,
            // and both components must sit on that transform; the visualizer is initialized before
            // the controller.
            Transform languageSettingsSubpageContent =       this.subpage.transform.GetChild(0).GetChild(0);
            
            languageSettingVisualizer =  languageSettingsSubpageContent.GetComponent<LanguageSettingVisualizer>();
            languageSettingVisualizer.Initalize();
            
            languageController = languageSettingsSubpageContent.GetComponent<LanguageController>();
            languageController.Initalize();
            
        }
    }
}
