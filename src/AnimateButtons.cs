using UnityEngine;
using System.Collections;

public class AnimateButtons : MonoBehaviour {

	public GameObject tmp_buttons;
	Vector3 tmp_position;

	// Use this for initialization
	void Start () {
		//Animate the appearance of the menu box
		tmp_position = tmp_buttons.transform.position;
		// Starts the box above the screen at y 1050 and slides it down to its scene position.
		tmp_buttons.transform.position = new Vector3(tmp_buttons.transform.position.x, 1050f, tmp_buttons.transform.position.z);

		StartCoroutine(Animate());
	}
	//animate the appearance of the menu box
	IEnumerator Animate () {
		while(tmp_buttons.transform.position.y > tmp_position.y) {
			// Steps by 500 units per second of frame time, so the box may stop a little below the
			// target.
			tmp_buttons.transform.position -= new Vector3(0f, 500f * Time.deltaTime, 0f);
			yield return new WaitForSeconds(0.01f);
		}
	}
}
