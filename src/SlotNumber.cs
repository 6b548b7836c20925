/*
 * Shows exactly one of the Nums objects, chosen at random or by a digit character.
 */
using UnityEngine;

public class SlotNumber : MonoBehaviour {
    public GameObject[] Nums;
    
    //Set numbers.
    public void SetRandomNumber(){
        ClearField();
        Nums[Random.Range(0, Nums.Length)].SetActive(true);
    }

    public void SetNumber(char symbol){
        ClearField();
        // The digit's value is the index, so '3' turns on Nums[3].
        Nums[(int)char.GetNumericValue(symbol)].SetActive(true);
    }

    private void ClearField(){
        for (int i = 0; i < Nums.Length; i++) {
            Nums[i].SetActive(false);
        }
    }
}
