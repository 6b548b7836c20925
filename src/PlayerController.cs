/*
 * Turns button presses into jumps and flips for the player's physics body, showing only the
 * character chosen by Global.PlayerCharacter.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {
    private Rigidbody2D PlayerRigidBody;
    private int MadeLeftRotations;
    private int MadeRightRotations;
    public GameObject[] Characters;

    [SerializeField]
    private AudioClip[] JumpSound;
    private bool CanJumpSound = true;

    // Use this for initialization
    private void Start() {
        //Off all characters.
        for (int x = 0; x < Characters.Length; x++) {
            Characters[x].SetActive(false);
        }
        Characters[Global.PlayerCharacter].SetActive(true);

        PlayerRigidBody = GetComponent<Rigidbody2D>();
        // A zero centre of mass makes torque spin the body around its own origin.
        PlayerRigidBody.centerOfMass = new Vector2(0, 0);
    }

    public void PlayerJump(float direction) {
        //The first jump ends the tutorial.
        Global.TutorialShown = true;

        //Zero angular.
        if (Global.PlayerIsGrounded) {
            MadeLeftRotations = MadeRightRotations = 0;
            PlayerRigidBody.angularVelocity = 0;

            //Zero vectors.
            PlayerRigidBody.velocity = Vector3.zero;
            //Jump in direction.
            PlayerRigidBody.AddForce(new Vector3(direction, 8, 0), ForceMode2D.Impulse);
        }

        //Zero angular when change rotation.
        if ((MadeLeftRotations > 0 && direction > 0) || (MadeRightRotations > 0 && direction < 0)) {
            MadeLeftRotations = MadeRightRotations = 0;
            PlayerRigidBody.angularVelocity = 0;
        }

        //Limit angular speed.
        if (MadeLeftRotations < 3 && MadeRightRotations < 3) {
            //Jump sound.
            if (CanJumpSound) {
                MainController.Instance.PlaySound(JumpSound[Random.Range(0, JumpSound.Length)], 1);
                CanJumpSound = false;
                Invoke("CanJumpSoundAgain", 0.3f);
            }

            //Rotate in direction if can.
            PlayerRigidBody.AddTorque(-direction*1.5f, ForceMode2D.Impulse);

            //Add speed.
            PlayerRigidBody.AddForce(new Vector3(direction, 0, 0), ForceMode2D.Impulse);
        }

        if (direction < 0) {
            MadeLeftRotations += 1;
        }
        else {
            MadeRightRotations += 1;
        }
    }

    private void CanJumpSoundAgain() {
        CanJumpSound = true;
    }
}
