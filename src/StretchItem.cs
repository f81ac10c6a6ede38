/*
 * Sets this object's RectTransform height and keeps its width; ChapterGenerator's tweens call
 * Stretch.
 */
using UnityEngine;

public class StretchItem : MonoBehaviour {
	public StretchItem(){}

	public void Stretch(float value){
		gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(gameObject.GetComponent<RectTransform>().sizeDelta.x,value);
	}
}
