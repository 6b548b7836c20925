/*
 * Drives the main menu's entrance and its swap with the slot view using DOTween. Start removes the
 * tagged audio object, clears the tutorial flag and slides the menu popup and both corner figures
 * in. ShowSlot and CloseSlot run paired coroutines: the menu popup moves between y -1 (on screen)
 * and y -12 (off screen), while the title and spin buttons slide between an off-screen x of 14 or
 * -14 and 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MainMenuController : MonoBehaviour {
    [SerializeField]
    private GameObject MenuPopup;
    [SerializeField]
    private GameObject PlayerCorner;
    [SerializeField]
    private GameObject EnemyCorner;
    [SerializeField]
    private GameObject[] LeftButtons;

    //Elements of slot view.
    [SerializeField]
    private GameObject StandartParticle;
    [SerializeField]
    private GameObject SlotParticle;
    [SerializeField]
    private GameObject Slot;
    [SerializeField]
    private GameObject Title;
    [SerializeField]
    private GameObject SpinButton;
    [SerializeField]
    private GameObject SpinButton2;

    private void Start() {
		//Destroy audio.
		try{
			Destroy(GameObject.FindWithTag ("NoDestroy").gameObject);
		}catch(System.Exception){

		}

        Global.TutorialShown = false;
        // The popup starts 20 units above its scene position, so the tween to y -1 drops it down,
        // overshooting slightly with Ease.OutBack before it settles.
        MenuPopup.transform.position = new Vector3(MenuPopup.transform.position.x, MenuPopup.transform.position.y + 20,
            MenuPopup.transform.position.z);
        MenuPopup.transform.DOMoveY(-1, 1).SetEase(Ease.OutBack).SetDelay(0.1f);

        // Both corners start below the screen and begin moving 0.7 s after Start, reaching their
        // places 1 s later.
        PlayerCorner.transform.position = new Vector3(-10.6f, -7, PlayerCorner.transform.position.z);
        PlayerCorner.transform.DOMove(new Vector3(-7, -3.8f, 0), 1).SetEase(Ease.Linear).SetDelay(0.7f);

        EnemyCorner.transform.position = new Vector3(9.7f, -7, PlayerCorner.transform.position.z);
        EnemyCorner.transform.DOMove(new Vector3(7, -3.93f, 0), 1).SetEase(Ease.Linear).SetDelay(0.7f);
    }

    public void ShowSlot() {
        StartCoroutine(ShowElements());
    }

    public void CloseSlot() {
        StartCoroutine(HideElements());
    }

    private IEnumerator HideElements() {
        Title.transform.DOLocalMove(new Vector3(-14, 3.5f, 0), 0.7f).SetEase(Ease.InOutBack);
        SpinButton.transform.DOLocalMove(new Vector3(14, -1.4f, 0), 0.7f).SetEase(Ease.InOutBack);
        SpinButton2.transform.DOLocalMove(new Vector3(14, -1.4f, 0), 0.7f).SetEase(Ease.InOutBack);
        MenuPopup.transform.DOMoveY(-1, 1).SetEase(Ease.InOutBack);

        // The 0.4 s wait lets the outgoing tweens get under way before the slot is switched off
        // and the standard particles return.
        yield return new WaitForSeconds(0.4f);

        StandartParticle.SetActive(true);
        Slot.SetActive(false);
    }

    private IEnumerator ShowElements() {
        MenuPopup.transform.DOMoveY(-12, 1).SetEase(Ease.InOutBack);

        yield return new WaitForSeconds(0.2f);

        // These are reset to their off-screen start points on every open, so repeated opens always
        // slide in from the same sides.
        Title.transform.localPosition = new Vector3(-14, 3.5f, 0);
        SpinButton.transform.localPosition = new Vector3(14, -1.4f, 0);
        SpinButton2.transform.localPosition = new Vector3(14, -1.4f, 0);

        StandartParticle.SetActive(false);
        Slot.SetActive(true);

        Title.transform.DOLocalMove(new Vector3(0, 3.5f, 0), 0.7f).SetEase(Ease.InOutBack);
        SpinButton.transform.DOLocalMove(new Vector3(0, -1.4f, 0), 0.7f).SetEase(Ease.InOutBack);
        SpinButton2.transform.DOLocalMove(new Vector3(0, -1.4f, 0), 0.7f).SetEase(Ease.InOutBack);
    }
}
