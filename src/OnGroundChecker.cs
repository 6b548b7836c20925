/*
 * Sets the global grounded flag of the player, the enemy or both, as chosen by the inspector
 * checkboxes. Entering a trigger tagged Ground sets the flag true and one tagged Air sets it
 * false; other tags change nothing.
 */
using UnityEngine;

public class OnGroundChecker : MonoBehaviour
{
    [SerializeField]
    private bool Player;
    [SerializeField]
    private bool Enemy;
    [SerializeField]
    private WinLoseScript winLoseScript;

    private void OnTriggerEnter2D(Collider2D collider)
    {
        //Track grounded state by the tag of the touched trigger.
        if (Enemy)
        {
            if (collider.tag == "Ground" && !Global.EnemyIsGrounded)
            {
                Global.EnemyIsGrounded = true;
            }
            if (collider.tag == "Air" && Global.EnemyIsGrounded)
            {
                Global.EnemyIsGrounded = false;
            }
        }
        if (Player)
        {
            if (collider.tag == "Ground" && !Global.PlayerIsGrounded)
            {
                Global.PlayerIsGrounded = true;
            }
            if (collider.tag == "Air" && Global.PlayerIsGrounded)
            {
                Global.PlayerIsGrounded = false;
            }
        }

    }
}
