/*
 * A serializable bundle of one turn's content: text and audio lines, collect images with their
 * correct sprites, a popup sprite and audio, two layout rects and a popup flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RunnerGame
{
    [System.Serializable]
    public class TurnInfo 
    {
        public string[] listContent;
        public AudioClip[] listAudioContent;
        public Image[] collectImage;
        public Sprite[] correctSprites;

        public Sprite popupSprite;
        public AudioClip popupAudioClip;
        public RectTransform boxCollectionRect;
        public RectTransform answearContainerRect;

        public bool showPopup =true;
    }
}
