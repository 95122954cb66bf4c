/*
 * Every 0.1 seconds, from Start for as long as the component runs, shows only as many listed
 * objects as the grid's constraint count and sets each one's height to the grid's cell height
 * while keeping its width.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Data.DataTileSystem
{
    public class DataTileBackgroundScaler : MonoBehaviour
    {
        [SerializeField] private AutoScaleGridLayoutGroup autoScaleGridLayoutGroup;
        [SerializeField] private List<GameObject> list;
        private int lastCount;

        private void Start()
        {
            StartCoroutine(CheckState());
        }

        private IEnumerator CheckState()
        {
            while (true)
            {
                var count = autoScaleGridLayoutGroup.constraintCount;
                lastCount = count;

                for (var index = 0; index < list.Count; index++)
                {
                    // Only the first constraintCount entries stay active; with a count of 3 and
                    // five entries, indices 0–2 show and 3–4 hide.
                    list[index].gameObject.SetActive(index + 1 <= lastCount);
                           
                    var rt = list[index].transform.GetComponent<RectTransform>();
                    rt.sizeDelta = new Vector2(rt.sizeDelta.x, autoScaleGridLayoutGroup.cellSize.y);
                }
                // Hidden entries are resized too.
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
}
