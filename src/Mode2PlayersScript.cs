/*
 * In two-player mode, shows the on-screen two-player buttons and disables the left and right
 * colliders. Start does this only once the tutorial has been shown; otherwise Show must be called
 * later.
 */
using UnityEngine;
using DG.Tweening;

public class Mode2PlayersScript : MonoBehaviour {
    [SerializeField]
    private GameObject Mode2PlayersButtons;

    [SerializeField]
    private GameObject LeftCollider;
    [SerializeField]
    private GameObject RightCollider;

    private void Start() {
        if (Global.TutorialShown) {
            Show();
        }
    }

    public void Show(){
        if (Global.ModeFor2Players)
        {
            Mode2PlayersButtons.SetActive(true);

            LeftCollider.SetActive(false);
            RightCollider.SetActive(false);
        }
    }
}
