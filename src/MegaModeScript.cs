/*
 * Runs a tug-of-war minigame around a contact point. StartMegaMode slows time to 0.001, zooms the
 * camera in and runs a countdown. After that, each MoveSeparator call, and in single-player mode
 * the PcMove coroutine, nudges the separator by 0.25. Update rotates the characters around the
 * contact point in a direction set by the separator's position. Once the separator passes ±2.4,
 * Lose clears Global.MegaMode, which stops PcMove and the rotation, and reports the side to
 * WinLoseScript.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MegaModeScript : MonoBehaviour {
    [SerializeField]
    private GameObject MegaMode;
    [SerializeField]
    private WinLoseScript winLose;

    [SerializeField]
    private GameObject Separator;
    [SerializeField]
    private GameObject Characters;
    [SerializeField]
    private GameObject RainParticle;

    [SerializeField]
    private BoxCollider2D Button1Collider;
    [SerializeField]
    private BoxCollider2D Button2Collider;
    [SerializeField]
    private GameObject Button2;

    [SerializeField]
    private GameObject[] CountDown;

    [SerializeField]
    private GameObject Mode2P;
    [SerializeField]
    private GameObject PauseButton;
    [SerializeField]
    private AudioSource BgMusic;

    private Vector2 Contact;
    private int P1winning;

    private bool started;

    public void StartMegaMode(Vector2 contact) {
        BgMusic.volume = 0;

        Contact = contact;
        Global.MegaMode = true;

        //Stop game while count.
        Button1Collider.enabled = false;
        Button2Collider.enabled = false;
        // WaitForSeconds and Time.deltaTime follow this scale, so at 0.001 each 0.001 s wait in
        // Starting lasts about one real second.
        Time.timeScale = 0.001f;

        MegaMode.SetActive(true);

        winLose.MoveCameraIn(contact, 10f);
        MoveObjectsIn();

        StartCoroutine(Starting());
    }

    //Move Separator.
    public void MoveSeparator(bool left) {
        float x;
        if (left) {
            x = -0.25f;
        }
        else {
            x = 0.25f;
        }

        // This is a near-instant tween of one 0.25 step; from a centred separator, ten steps one
        // way reach 2.5 and pass the ±2.4 bound.
        Separator.transform.DOLocalMoveX(Separator.transform.localPosition.x + x, 0.0001f);

        //End if separator at the end.
        if (Separator.transform.localPosition.x > 2.4 || Separator.transform.localPosition.x < -2.4) {
            Lose();
        }
    }

    private IEnumerator Starting() {
        //Put count 1 2 3.
        for (int i = 0; i < 2; i++) {
            yield return new WaitForSeconds(0.001f);

            CountDown[i + 1].SetActive(true);
            CountDown[i].SetActive(false);
        }
        RainParticle.SetActive(true);

        yield return new WaitForSeconds(0.001f);

        //Mark as started so characters rotate.
        started = true;

        CountDown[CountDown.Length - 1].SetActive(false);

        //Enable buttons.
        Button1Collider.enabled = true;
        Button2Collider.enabled = true;

        //Start move when not 2p mode.
        if (!Global.ModeFor2Players) {
            StartCoroutine(PcMove());
        }
    }

    private IEnumerator PcMove() {
        while (Global.MegaMode) {
            // At the 0.001 time scale this is about 0.18 real seconds per step, each pushing
            // toward positive x.
            yield return new WaitForSeconds(0.00018f);

            Separator.transform.DOLocalMoveX(Separator.transform.localPosition.x + 0.25f, 0.0001f);

            //End if separator at the end.
            if (Separator.transform.localPosition.x > 2.4f || Separator.transform.localPosition.x < -2.4f) {
                Lose();
            }
        }
    }

    private void Lose() {
        Global.MegaMode = false;
        MegaMode.SetActive(false);

        //Lose by side than lose.
        if (Separator.transform.localPosition.x > 0) {
            winLose.Lose(true, Contact);
        }
        else {
            winLose.Lose(false, Contact);
        }
    }

    private void MoveObjectsIn() {
        Mode2P.SetActive(false);
        PauseButton.GetComponent<CircleCollider2D>().enabled = false;

        //Hide second button.
        if (!Global.ModeFor2Players) {
            Button2.SetActive(false);
        }
    }

    private void Update() {
        //Fade music in.
        BgMusic.volume = BgMusic.volume + 0.002f;

        // This is the rotation speed in degrees per scaled second. Within ±1.4 its sign follows
        // the separator's side of zero, and beyond ±1.4 the sign flips. At time scale 0.001,
        // deltaTime makes 50000 about 50 degrees per real second.
        P1winning = Separator.transform.localPosition.x < 0 ? -50000 : 50000;

        if (Separator.transform.localPosition.x < -1.4f) {
            P1winning = 50000;
        }
        if (Separator.transform.localPosition.x > 1.4f) {
            P1winning = -50000;
        }

        //Rotate around.
        if (started && Global.MegaMode) {
            Characters.transform.RotateAround(Contact, Vector3.forward, P1winning * Time.deltaTime);
        }
    }
}
