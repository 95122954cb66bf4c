using Zenlanix.Tools;
using TMPro;
using UnityEngine;

public class CheckHandicapComponent : MonoBehaviour
{
	#region Variables

	private TMP_InputField handicapInput = default;

	private const float TopHandicapValue = 54f;
	private const float LowHandicapValue = 0f;

	#endregion

	#region Mono Behaviour Methods

	private void Start()
	{
		// Requires a TMP_InputField on the same object; calls before Start fail.
		handicapInput = GetComponent<TMP_InputField>();
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// Checks and sets the limits for the Player Handicap input.
	/// The range goes from 0 to 54.
	/// </summary>
	public void CheckHandicapValue()
	{
		float handicap = 0f;

		try
		{
			string text = handicapInput.text;
			if (!string.IsNullOrEmpty(text))
			{
				// Parsing uses the current culture; unparsable text falls to the catch and resets
				// to 0.
				handicap = float.Parse(text);

				//When the value is greater than 54, set to 54
				if (handicap > TopHandicapValue)
				{
					handicap = TopHandicapValue;
				}
				//When the value is lower than 0, set to 0
				else if (handicap < LowHandicapValue)
				{
					handicap = LowHandicapValue;
				}
			}
			else
			{
				// Empty input becomes 0.
				handicap = 0f;
			}

			// Writes the clamped value back, e.g. 60 becomes 54 and -3 becomes 0.
			handicapInput.text = handicap.ToString();
		}
		catch (System.Exception e)
		{
			Zenlanix.Tools.Logger.LogError("Can't parse string on handicap " + e.Message);
			//When an error occurs, set to 0
			handicapInput.text = 0f.ToString();
		}
	}

	#endregion
}
