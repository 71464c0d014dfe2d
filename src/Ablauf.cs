/*
 * Runs the tutorial scene. Start launches one coroutine that steps through eleven localized
 * messages in order. Each message is faded in and out through ShowText, while the referenced scene
 * objects are moved or faded to illustrate it. Every pause and movement is a fixed timed loop.
 * Later steps depend on the positions and alpha values that earlier steps leave behind.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Ablauf : MonoBehaviour {
	public Text nachricht;
	public GameObject castle;
	public GameObject wall;
	public GameObject items;
	public GameObject pointer;
	public SpriteRenderer card;
	public SpriteRenderer card_item;
	public RectTransform menu;

	void Start () {
		StartCoroutine(TutorialAblauf());
	}
	//execution of the tutorial
	IEnumerator TutorialAblauf () {
		yield return new WaitForSeconds (0.5f);

		nachricht.text = Languages.GetTutorial(0);
		// Yielding on the nested coroutine holds this sequence until the fade has finished, so a
		// text change never overlaps a running fade.
		yield return StartCoroutine(ShowText(true));
		yield return new WaitForSeconds (4f);
		yield return StartCoroutine(ShowText(false));
		yield return new WaitForSeconds (1f);

		nachricht.text = Languages.GetTutorial(1);
		yield return StartCoroutine(ShowText(true));
		// 29 steps of 0.05 raise the castle 1.45 units; step 2 lowers it by the same amount, which
		// returns it to its start.
		for(int i = 0; i < 29; i++) {
			castle.transform.position = new Vector3 (castle.transform.position.x, castle.transform.position.y + 0.05f, castle.transform.position.z);
			yield return new WaitForSeconds (0.01f);
		}
		yield return new WaitForSeconds (4f);
		yield return StartCoroutine(ShowText(false));
		yield return new WaitForSeconds (1f);

		nachricht.text = Languages.GetTutorial(2);
		yield return StartCoroutine(ShowText(true));
		for(int i = 0; i < 29; i++) {
			castle.transform.position = new Vector3 (castle.transform.position.x, castle.transform.position.y - 0.05f, castle.transform.position.z);
			yield return new WaitForSeconds (0.01f);
		}
		yield return new WaitForSeconds (4f);
		yield return StartCoroutine(ShowText(false));
		yield return new WaitForSeconds (1f);

		nachricht.text = Languages.GetTutorial(3);
		yield return StartCoroutine(ShowText(true));
		for(int i = 0; i < 29; i++) {
			// The wall is raised 1.45 units here and stays raised until step 8 partly lowers it.
			wall.transform.position = new Vector3 (wall.transform.position.x, wall.transform.position.y + 0.05f, wall.transform.position.z);
			yield return new WaitForSeconds (0.01f);
		}
		yield return new WaitForSeconds (4f);
		yield return StartCoroutine(ShowText(false));
		yield return new WaitForSeconds (1f);

		nachricht.text = Languages.GetTutorial(4);
		yield return StartCoroutine(ShowText(true));
		// 26 steps of 10 slide the item panel 260 local units to the right; step 5 slides it back
		// only after its four-second hold.
		for(int i = 0; i < 26; i++) {
			items.transform.localPosition += new Vector3(10f, 0, 0);
			yield return new WaitForSeconds (0.01f);
		}
		yield return new WaitForSeconds (4f);
		yield return StartCoroutine(ShowText(false));
		yield return new WaitForSeconds (1f);

		nachricht.text = Languages.GetTutorial(5);
		yield return StartCoroutine(ShowText(true));
		yield return new WaitForSeconds(4f);
		for(int i = 0; i < 26; i++) {
			items.transform.localPosition -= new Vector3(10f, 0, 0);
			yield return new WaitForSeconds (0.01f);
		}
		yield return StartCoroutine(ShowText(false));
		yield return new WaitForSeconds (1f);

		nachricht.text = Languages.GetTutorial(6);
		yield return StartCoroutine(ShowText(true));
		// 20 steps of 0.05 add 1.0 to the alpha, so card and item icon end opaque only if they
		// start fully transparent; the same amount is taken away before the last message.
		for(int i =0; i < 20; i++) {
			card.color += new Color(0, 0, 0, 0.05f);
			card_item.color += new Color(0, 0, 0, 0.05f);
			yield return new WaitForSeconds(0.05f);
		}
		yield return new WaitForSeconds (4f);
		yield return StartCoroutine(ShowText(false));
		yield return new WaitForSeconds (1f);

		nachricht.text = Languages.GetTutorial(7);
		yield return StartCoroutine(ShowText(true));
		yield return new WaitForSeconds (2f);

		pointer.SetActive(true);
		// The start point is saved so the upward swipe of 25 × 0.1 = 2.5 units can be shown twice
		// from the same place.
		Vector3 tmp_pos = pointer.transform.position;
		for(int i = 0; i < 25; i++) {
			pointer.transform.position += new Vector3(0, 0.1f, 0);
			yield return new WaitForSeconds(0.02f);
		}
		yield return new WaitForSeconds(0.2f);
		pointer.transform.position = tmp_pos;
		for(int i = 0; i < 25; i++) {
			pointer.transform.position += new Vector3(0, 0.1f, 0);
			yield return new WaitForSeconds(0.02f);
		}
		// The pointer is hidden while still 2.5 units above its start, and step 9 begins from that
		// raised spot.
		pointer.SetActive(false);
		yield return StartCoroutine(ShowText(false));
		yield return new WaitForSeconds (1f);

		nachricht.text = Languages.GetTutorial(8);
		yield return StartCoroutine(ShowText(true));
		yield return new WaitForSeconds(2f);
		for(int i = 0; i < 12; i ++) {
			// Lowers the wall 0.6 units (12 × 0.05) and then raises the castle 0.4 units (8 ×
			// 0.05), leaving the wall 0.85 and the castle 0.4 above where they began.
			wall.transform.position = new Vector3 (wall.transform.position.x, wall.transform.position.y - 0.05f, wall.transform.position.z);
			yield return new WaitForSeconds (0.01f);
		}
		for(int i = 0; i < 8; i ++) {
			castle.transform.position = new Vector3 (castle.transform.position.x, castle.transform.position.y + 0.05f, castle.transform.position.z);
			yield return new WaitForSeconds (0.01f);
		}
		yield return StartCoroutine(ShowText(false));
		yield return new WaitForSeconds (1f);

		nachricht.text = Languages.GetTutorial(9);
		yield return StartCoroutine(ShowText(true));
		yield return new WaitForSeconds(2f);
		pointer.SetActive(true);
		// Captured where step 7 left the pointer, so each downward 2.5-unit swipe ends at the
		// pointer's first position.
		tmp_pos = pointer.transform.position;
		for(int i = 0; i < 25; i++) {
			pointer.transform.position -= new Vector3(0, 0.1f, 0);
			yield return new WaitForSeconds(0.02f);
		}
		yield return new WaitForSeconds(0.2f);
		pointer.transform.position = tmp_pos;
		for(int i = 0; i < 25; i++) {
			pointer.transform.position -= new Vector3(0, 0.1f, 0);
			yield return new WaitForSeconds(0.02f);
		}
		pointer.SetActive(false);
		yield return StartCoroutine(ShowText(false));
		yield return new WaitForSeconds (1f);

		for(int i =0; i < 20; i++) {
			card.color -= new Color(0, 0, 0, 0.05f);
			card_item.color -= new Color(0, 0, 0, 0.05f);
			yield return new WaitForSeconds(0.05f);
		}

		nachricht.text = Languages.GetTutorial(10);
		yield return StartCoroutine(ShowText(true));
		// The test runs before each 6-unit step, so the menu can pass -62 by up to 6 units;
		// starting from 0, for example, it stops at -66 after 11 steps.
		while(menu.anchoredPosition.y > -62f) {
			menu.anchoredPosition -= new Vector2(0f,6f);
			yield return new WaitForSeconds(0.005f);
		}
		yield return new WaitForSeconds (3f);
	}
	/// <summary>
	/// Shifts the alpha of nachricht by 10 × 0.1 = 1.0 over at least half a second; the change is
	/// relative, so calls must alternate in and out to keep the text between transparent and
	/// opaque.
	/// </summary>
	IEnumerator ShowText (bool fadeIn) {
		//fade in or out
		if (fadeIn) {
			for(int i = 0; i < 10; i++) {
				nachricht.color += new Color(0.0f, 0.0f, 0.0f, 0.1f);
				yield return new WaitForSeconds(0.05f);
			}
		} else {
			for(int i = 0; i < 10; i++) {
				nachricht.color -= new Color(0.0f, 0.0f, 0.0f, 0.1f);
				yield return new WaitForSeconds(0.05f);
			}
		}
	}
}
