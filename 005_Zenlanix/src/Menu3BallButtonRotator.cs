/*
 * Fans this object's children out from its position: a coroutine started in Awake raises
 * CompletetionLerp from 0 toward 1, and while it runs Update moves each child along its own ray
 * and scales the whole object between startSize and endSize. Once the coroutine clears Expander,
 * Update stops and the children keep their last positions.
 */
using System.Collections;
using UnityEngine;

public class Menu3BallButtonRotator : MonoBehaviour
{
    [SerializeField][Range(0.1f, 3f)] private float animationSpeed = 1;
    private Transform origin;
    [SerializeField] private float distance;
    [SerializeField] private float startAngle;
    [SerializeField] private float endAngle;

    [SerializeField] private float startSize;
    [SerializeField] private float endSize;
    private float iterationAngle;
    private Coroutine Expander;

    private float CompletetionLerp;

    private void Awake()
    {
        origin = transform;
        Expander = StartCoroutine(ExpandButtons(animationSpeed));
    }

    void Update()
    {
        if (Expander != null)
        {
            PositionChildren();
        }
    }

    private void PositionChildren()
    {
        var angle = startAngle;
        // Example: startAngle 0, endAngle 1 and CompletetionLerp 0.5 give targetStep 0.5 and
        // iterationAngle 0.5, so the n-th child sits 0.5·n radians from the x axis at half of
        // distance.
        var targetStep = Mathf.Lerp(startAngle, endAngle, CompletetionLerp);
        iterationAngle = Mathf.DeltaAngle(startAngle, targetStep);

        foreach (Transform child in transform)
        {
            var direction = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
            var offset = (Vector2)origin.position + direction * distance * CompletetionLerp;
            child.position = offset;

            angle += iterationAngle;
        }
        //ANCHOR Sizing
        float scale = Mathf.Lerp(startSize, endSize, CompletetionLerp);
        this.transform.localScale = new Vector3(scale, scale);
    }



    private IEnumerator ExpandButtons(float speed)
    {
        while (CompletetionLerp < 1.0f)
        {
            // Adds frame time, so the fan opens in about one second of game time.
            CompletetionLerp += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        // Clamps the overshoot from the last step and clears Expander, which stops the
        // repositioning in Update.
        CompletetionLerp = 1.0f;
        Expander = null;
        yield return null;
    }

    private IEnumerator CollapseButtons(float speed)
    {
        while (CompletetionLerp > 0.0f)
        {
            CompletetionLerp -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        CompletetionLerp = 0.0f;
        Expander = null;
        yield return null;
    }
}
