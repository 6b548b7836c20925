/*
 * Groups the SlotNumber displays of one slot reel: the filler displays get random digits, while
 * the first and last displays are set to given digit characters.
 */
using UnityEngine;

public class SlotRail : MonoBehaviour {
    [SerializeField]
    private SlotNumber[] RandomNumbers;
    [SerializeField]
    private SlotNumber FirstNumber;
    [SerializeField]
    private SlotNumber LastNumber;

    public void SetRandomNumbers(){
        for (int i = 0; i < RandomNumbers.Length; i++) {
            RandomNumbers[i].SetRandomNumber();
        }
    }

    public void SetFinalNumbers(char symbol){
        LastNumber.SetNumber(symbol);
    }

    public void SetFirstNumbers(char symbol){
        FirstNumber.SetNumber(symbol);
    }
}
