/*
 * Shows frames per second: frames and deltaTime accumulate until over one second, then the count
 * is displayed and both reset.
 */
using TMPro;
using UnityEngine;

public class FPS : MonoBehaviour {
	
	private const string FpsLabel = "FPS: ";
	[SerializeField]
	private TMP_Text _fpsText;
	
	private float _timer;
	private float _currentTime;
	private int _frameCounter;
	
	void Update()
	{
		_frameCounter++;
		_currentTime += Time.deltaTime;

		if (_currentTime > 1)
		{
			_fpsText.text = FpsLabel + _frameCounter;
			_currentTime = 0;
			_frameCounter = 0;
		}
	}
}
