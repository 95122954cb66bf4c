/*
 * Shows one selected tag as a colored chip. SetData sets its color and label and caches the tag
 * for GetTag, GetWidth reads the RectTransform's width, and SetParent reparents the chip.
 */
using Zenlanix.Tags;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

  public class SelectedTagItem : MonoBehaviour
  {
    [SerializeField] private Image _background;
    [SerializeField] private TMP_Text _tagName;
    [SerializeField] private Button _selectedTagButton;

    private Tag _tagCache;
    public GameObject Panel => gameObject;
    public Tag GetTag => _tagCache;
    public Button GetButton => _selectedTagButton;
    public float GetWidth => this.GetComponent<RectTransform>().sizeDelta.x;

    public void SetData(Color color, string name, Tag tag)
    {
      _background.color = color;
      _tagName.text = name;
      _tagCache = tag;
    }

    public void SetParent(Transform parent) { gameObject.transform.SetParent(parent); }
  }
