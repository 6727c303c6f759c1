/*
 * Swaps each character image to the girl or boy sprite set every time the object is enabled, based
 * on the stored "Gender" preference.
 */
using UnityEngine.UI;
using UnityEngine;

public class StickerUnit : MonoBehaviour
{
	public Text Title;
	public GameObject StickerLesonPrefab;
	public GameObject StickerParent;
	public AudioClip AudioSticker;
	public GameObject[] listCharacter;
	public Sprite[] listBoy;
	public Sprite[] listGirl;

	void OnEnable()
	{
		// A missing key reads as "0", so girl sprites are the default; both sprite arrays need at
		// least listCharacter.Length entries.
		if (PlayerPrefs.GetString ("Gender", "0") == "0") {
			for (int i = 0; i < listCharacter.Length; i++) {
				listCharacter [i].GetComponent<Image> ().sprite = listGirl [i];
			}
		} else {
			for (int i = 0; i < listCharacter.Length; i++) {
				listCharacter [i].GetComponent<Image> ().sprite = listBoy [i];
			}
		}
	}
}
