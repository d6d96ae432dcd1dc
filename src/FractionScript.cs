/*
 * Shows a value up to 999 as three digit sprites, each taken from sprite_array by digit, then
 * floats the object upward.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

public class FractionScript : MonoBehaviour {

	public SpriteRenderer bullemanage01;
	public SpriteRenderer bullemanage02;
	public SpriteRenderer bullemanage03;
	public Sprite[] sprite_array;

	private int fraction_num;

	private void RemoveSprite(){
		// Rises 80 units over 0.5 s at constant speed, with snapping on so positions round to
		// whole numbers.
		gameObject.transform.DOMoveY (gameObject.transform.position.y + 80, 0.5f, true)
			.SetEase(Ease.Linear).SetAutoKill(true);
	}

	public void setNumber(int num){
		fraction_num = num;
		changeNUM ();
		RemoveSprite ();
	}

	/// <summary>
	/// Example: 47 gives sprites 0, 4, 7 and 305 gives 3, 0, 5. A value of 1000 or more matches no
	/// branch and leaves the previous sprites.
	/// </summary>
	private void changeNUM(){
		int numNow = fraction_num;
		if(numNow<10){
			bullemanage01.sprite = sprite_array[0];
			bullemanage02.sprite = sprite_array[0];
			bullemanage03.sprite = sprite_array[numNow]; 
		}
		else if(numNow<100){
			bullemanage01.sprite = sprite_array[0];
			bullemanage02.sprite = sprite_array[numNow/10];
			bullemanage03.sprite = sprite_array[numNow%10]; 
		}
		else if(numNow<1000){
			bullemanage01.sprite = sprite_array[numNow/100];
			bullemanage02.sprite = sprite_array[(numNow%100)/10];
			bullemanage03.sprite = sprite_array[(numNow%100)%10]; 
		}

	}
}
