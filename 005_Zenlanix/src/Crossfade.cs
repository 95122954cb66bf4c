/*
 * Crossfades two images without end: each 0.8-second pass fades one in from transparent white
 * while fading the other out, then starts the opposite pass. The image array needs at least two
 * entries.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class Crossfade : MonoBehaviour {
	public Image[] image;
	Color originalColor;
	float time = 0.8f;
	// Use this for initialization
	void Start () {
		originalColor = Color.white;
		StartCoroutine(FadeFirst());
	}
	private IEnumerator FadeFirst()
	{
		// t begins at 0.01 and the loop exits before reaching 0.8, so the final frame may stop
		// just short of full alpha.
		for(float t = 0.01f; t < time;t += Time.deltaTime)
		{
			Color temp = Color.white;
			temp.a = 0;
			image [1].color = Color.Lerp (temp, originalColor, Mathf.Min (1, t / time));
			image [0].color = Color.Lerp (originalColor, temp, Mathf.Min (1, t / time));
			yield return null;
		}
		StartCoroutine (FadeSecond ());
	}
	private IEnumerator FadeSecond()
	{
		for(float t = 0.01f; t < time;t += Time.deltaTime)
		{
			Color temp = Color.white;
			temp.a = 0;
			image [0].color = Color.Lerp (temp, originalColor, Mathf.Min (1, t / time));
			image [1].color = Color.Lerp (originalColor, temp, Mathf.Min (1, t / time));
			yield return null;
		}
		StartCoroutine (FadeFirst ());
	}
}
