using UnityEngine;
using TMPro;

/// <summary>
/// Hands the text it is given to the text component beside it.
/// </summary>
public class TextProxy : MonoBehaviour {

	public string text {
		set { GetComponent<TextMeshProUGUI>().text = value; }
	}
}
