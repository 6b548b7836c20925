/*
 * Shows the notification, dropping it from local height 7 to 4 with an overshooting ease over 0.7
 * seconds.
 */
using UnityEngine;
using DG.Tweening;

public class Notifications : MonoBehaviour {
    [SerializeField]
    private GameObject Notification;

    public void ShowNotif() {
        Notification.SetActive(true);
        Notification.transform.localPosition = new Vector3(0, 7, 0);
        Notification.transform.DOLocalMoveY(4, 0.7f).SetEase(Ease.OutBack);
    }
}
