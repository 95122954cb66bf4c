/*
 * Spawns a single info popup from a prefab on request, under parentCanvas when one is set. It then
 * sizes the popup, optionally positions it, fills its text with localized Content and moves its
 * blocker panel under blockingParent.
 */
using UnityEngine;
using DG.Tweening;

public class SettingInfoPopup : MonoBehaviour
{

    [SerializeField]
    private GameObject popupPrefab;
    [SerializeField]
    private GameObject parentCanvas;
    [SerializeField]
    private GameObject blockingParent;
    [SerializeField]
    private Transform newPosition;
    [SerializeField]
    private int xOffset;
    [SerializeField]
    private int yOffSet;

    // The size of the popup 
    [SerializeField]
    private float TipWidth;
    [SerializeField]
    private float TipHeight;
    [SerializeField]
    private string Content;

    private GameObject trackedPopup;

    private const string BlockerPanelName = "BlockerPanel";

    public void InstatiatePopup()
    {
        // trackedPopup blocks a second popup; once the popup is destroyed, Unity's null comparison
        // lets a new one be made.
        if (popupPrefab != null && trackedPopup == null)
        {
            if(parentCanvas != null)
            {
                trackedPopup = Instantiate(popupPrefab, parentCanvas.transform);
            }
            else
            {
                trackedPopup = Instantiate(popupPrefab);
            }
            trackedPopup.name = $"{name}>{trackedPopup.GetInstanceID()}";
            var rect = trackedPopup.GetComponent<RectTransform>();

            
            if (newPosition != null)
            {
                var pos = rect.position;
                // For example, TipWidth 200, TipHeight 100, xOffset 10 and yOffSet -5 give
                // anchoredPosition (110, 45). newPosition only gates this step; its transform is
                // never read.
                pos.x = TipWidth / 2;
                pos.y = TipHeight / 2;

                pos.x += xOffset;
                pos.y += yOffSet;
                rect.anchoredPosition = pos;
            }
                
            // Update the rect size of the infoPopup so it's easier to edit.
            rect.sizeDelta = new Vector2(TipWidth, TipHeight);
            // The prefab must carry a Canvas, a GraphicRaycaster and a child TMP_Text, or these
            // lookups throw.
            trackedPopup.GetComponent<Canvas>().enabled = true;

            trackedPopup.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;

            
            trackedPopup.GetComponentInChildren<TMPro.TMP_Text>().text = LanguageProcessor.GetString(Content);
            

            trackedPopup.transform.localScale = Vector3.one;

            Transform blocker = trackedPopup.transform.Find(BlockerPanelName);

            if (blocker && blockingParent != null)
            {
                // Once reparented, the blocker is no longer a child of the popup.
                blocker.transform.SetParent(blockingParent.transform);
            }
        }
    }
}
