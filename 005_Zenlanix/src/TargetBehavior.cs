/*
 * Makes a target that shrinks and pays out more points each time it breaks, and is destroyed after
 * a set number of breaks.
 */
using UnityEngine;

public class TargetBehavior : MonoBehaviour
{
    [SerializeField] float Points = 1;
    [SerializeField] float PointMultiplier = 2;
    [SerializeField] float DamageTaken;
    [SerializeField] float DamageToBreak = 1;
    [SerializeField] float Breaks;
    [SerializeField] float BreaksToShatter = 3;
    [SerializeField] float SizeMultiplier = 0.5f;

    private void Awake() {
        GetComponent<MeshRenderer>().materials[0].SetFloat("WireThickness", Breaks * 100);
    }

    public void TakeDamage(ProjectileTracker ball,float dmg = 1) {
        DamageTaken += dmg;
        if(DamageTaken >= DamageToBreak) {
            Break(ball);
        }
    }

    /// <summary>
    /// The current Points are paid before they are doubled. With the defaults, the breaks pay 1, 2
    /// and 4 points, for a total of 7. The scale falls to 0.5, 0.25 and 0.125, and the object is
    /// destroyed on the third break.
    /// </summary>
    void Break(ProjectileTracker ball) {
        ball.AdjustScore(Points);
        Points *= PointMultiplier;
        DamageTaken = 0;
        transform.localScale *= SizeMultiplier;
        // WireThickness is set before Breaks is incremented, so it shows the count from before
        // this break: 0, 100, then 200.
        GetComponent<MeshRenderer>().materials[0].SetFloat("WireThickness", Breaks * 100);
        Breaks++;
        if(Breaks >= BreaksToShatter) {
            Shatter();
        }
    }

    void Shatter() {
        Destroy(gameObject);
    }
}
