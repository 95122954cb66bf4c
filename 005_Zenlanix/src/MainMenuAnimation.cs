/*
 * Replays the main menu intro each time the animate-menu event fires. Start gathers four
 * serialized GameObject groups into Queue. Each trigger hides every faded object and shrinks every
 * button. A coroutine then fades the groups in one after another and finally grows the buttons in
 * order. Queue must be filled by Start before the event arrives, or only the buttons animate.
 */
using Zenlanix.EventSystem;
using System.Collections.Generic;
using UnityEngine;
using Zenlanix.UI.Fades;

public class MainMenuAnimation : MonoBehaviour {

    #region Private
    /// <summary>
    /// This is the delay before the first group and between groups. With four groups, the buttons
    /// start appearing after 0.8 + 4 × 0.8 = 4.0 seconds.
    /// </summary>
    private const float fadeOnTimer = 0.8f;
    [SerializeField]
    private GameObject[] FirstQueue;
    [SerializeField]
    private GameObject[] SecondQueue;
    [SerializeField]
    private GameObject[] ThirdQueue;
    [SerializeField]
    private GameObject[] FourthQueue;
    [SerializeField]
    private Scaler[] Buttons;
    List<GameObject[]> Queue = new List<GameObject[]>();

    private void OnEnable()
    {
        EventManager.Instance.GetEvent<OnAnimateMenu>().simpleEvent += Aniamte;
    }
    private void OnDestroy()
    {
        EventManager.Instance.GetEvent<OnAnimateMenu>().simpleEvent -= Aniamte;
    }
    #endregion

    #region MonoBehaviour
    void Start () {
        FillQueue();
    }

    #endregion

    #region Private
    /// <summary>
    /// Hiding everything first makes a repeated trigger restart the sequence from an empty menu.
    /// </summary>
    private void Aniamte()
    {
        DisableQueuedGameObjects();
        StartCoroutine(EnableByQueue());
    }

    private System.Collections.IEnumerator EnableByQueue()
    {
        yield return new WaitForSeconds(fadeOnTimer);
        for (int qInd = 0; qInd < Queue.Count; qInd++)
        {
            foreach(GameObject go in Queue[qInd])
            {
                // Objects without an IFade component are skipped.
                var fade = go.GetComponent<IFade>();
                if(fade != null)
                    fade.FadeOnRun();
            }
            yield return new WaitForSeconds(fadeOnTimer);
        }
        // Every button is zeroed before any grows. They then grow one at a time 0.4 s apart, so
        // the last of n buttons starts 0.4 × (n − 1) s after the first.
        for (int bIndHid = 0; bIndHid < Buttons.Length; bIndHid++)
        {
            Buttons[bIndHid].Scale(0);
        }
        for (int bInd = 0; bInd < Buttons.Length; bInd++)
        {
            Buttons[bInd].Scale(1);
            yield return new WaitForSeconds(0.4f);
        }
    }

    private void FillQueue()
    {
        Queue.Add(FirstQueue);
        Queue.Add(SecondQueue);
        Queue.Add(ThirdQueue);
        Queue.Add(FourthQueue);
    }

    private void DisableQueuedGameObjects()
    {
        for (int q = 0; q < Queue.Count; q++)
        {
            foreach(GameObject set in Queue[q])
            {
                var fade = set.GetComponent<IFade>();
                if(fade != null)
                    fade.Hide();
            }
        }
        foreach(var b in Buttons)
        {
            b.Scale(0);
        }
    }
    #endregion
}
