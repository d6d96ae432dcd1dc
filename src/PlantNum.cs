/*
 * Shows the stored count for slot plane_tag on a label and hides both plant and label when the
 * count is below 1. Each frame it places the label over this object: the main camera maps the
 * position to the screen, the UI camera maps it back to world space, and z is set to 0.
 */
using UnityEngine;

public class PlantNum : MonoBehaviour {
	public int plane_tag;
	private Vector3 screenPos;
	private Vector3 screenPos2;
	private Vector3 screenPos3;

	public GameObject plant;
	public Transform uinum;

	void Start () {
		uinum.GetComponent<UILabel>().text = "" + PlayerPrefsKey.GetFameFieldPlantNum(plane_tag);
		if (PlayerPrefsKey.GetFameFieldPlantNum(plane_tag) < 1) {
			plant.SetActive (false);
			uinum.gameObject.SetActive (false);
		}
	}
	//刷新
	void Update () {
		if (uinum.gameObject.activeSelf && UICamera.currentCamera && Camera.main) {
			screenPos = Camera.main.WorldToScreenPoint (this.transform.position);
			screenPos2 = UICamera.currentCamera.ScreenToWorldPoint (screenPos);
			screenPos3.Set (screenPos2.x, screenPos2.y, 0f);
			uinum.position = screenPos3;
		}
	}
}
