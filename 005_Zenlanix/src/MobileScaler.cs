/*
 * Holds a target RectTransform and three serialized scale factors; its Awake is empty, so nothing
 * is applied.
 */
using UnityEngine;

public class MobileScaler : MonoBehaviour {

    #region Public
    [SerializeField]
    RectTransform rectToScale;
    [SerializeField]
    float scaleX;
    [SerializeField]
    float scaleY;
    [SerializeField]
    float scaleZ;
    #endregion

    #region MonoBehaviour
    void Awake () {
        
    }
    #endregion

}
