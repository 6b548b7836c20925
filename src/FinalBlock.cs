/*
 * Shows the end-of-match popup with PlayerWon or EnemyWon visible as the argument says, sliding it
 * up from twelve units below into place with an overshooting ease over 0.7 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class FinalBlock : MonoBehaviour {
    [SerializeField]
    private GameObject FinalPopup;
    [SerializeField]
    private GameObject PlayerWon;
    [SerializeField]
    private GameObject EnemyWon;

    public void ShowFinalPopup(bool enemyWon) {
        FinalPopup.SetActive(true);
        PlayerWon.SetActive(!enemyWon);
        EnemyWon.SetActive(enemyWon);

        FinalPopup.transform.localPosition = new Vector3(0, -12, 0);
        FinalPopup.transform.DOLocalMove(new Vector3(0, 0, 0), 0.7f).SetEase(Ease.OutBack);
    }
}
