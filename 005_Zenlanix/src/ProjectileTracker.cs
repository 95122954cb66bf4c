/*
 * Keeps a running score for a projectile, deals damage to any target it collides with, and raises
 * ScoreChanged with the new total after each change.
 */
using UnityEngine;

public class ProjectileTracker : MonoBehaviour
{
    public delegate void ScoreChange(float score);
    public event ScoreChange ScoreChanged;

    float CurrentScore;
    float Damage = 1;

    private void Start() {
        // Sends the starting score of 0 to listeners that are already subscribed.
        ScoreChanged?.Invoke(CurrentScore);
    }

    private void OnCollisionEnter(Collision collision) {
        TargetBehavior target = collision.gameObject.GetComponent<TargetBehavior>();
        if(target != null) {
            // Collisions with objects that have no TargetBehavior deal no damage.
            target.TakeDamage(this, Damage);
        }
    }

    public void AdjustScore(float points) {
        CurrentScore += points;
        ScoreChanged?.Invoke(CurrentScore);
    }
}
