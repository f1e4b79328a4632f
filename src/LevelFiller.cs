/*
 * Each frame, also in edit mode, shifts its own RectTransform left by the unfilled share of its
 * Image, so the shown part tracks fillAmount.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class LevelFiller : MonoBehaviour {

	Image image;
	RectTransform rt;

	// Use this for initialization
	void Start () {
		image = GetComponent<Image> ();
		rt = GetComponent<RectTransform> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (image && rt) {
			var percent = image.fillAmount;
			// Width 200 and fill 0.25 give x = 200 × (0.25 − 1) = −150; a full fill puts x at 0.
			rt.anchoredPosition = new Vector2 (rt.rect.width * (percent - 1), rt.anchoredPosition.y);
		}
	}
}
