/*
 * On/off transition that swaps the sprite between onImage and offImage. It prefers an SVGImage,
 * otherwise uses an Image. Both are fetched in Start, so a call before Start changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Unity.VectorGraphics;

[RequireComponent(typeof(OnOffButtons))]
public class OnOffButtonImageSwitch : MonoBehaviour, IOnOffTransition
{
	[SerializeField]
	private Sprite onImage;
	[SerializeField]
	private Sprite offImage;

	private SVGImage vectorImage;
	private Image image;

	void Start()
	{
		vectorImage = GetComponent<SVGImage>();
		image = GetComponent<Image>();
	}

	public void Transition(bool on)
	{
		if (vectorImage)
		{
			vectorImage.sprite = on ? onImage : offImage;
		}
		else if (image)
		{
			image.sprite = on ? onImage : offImage;
		}
	}
}
