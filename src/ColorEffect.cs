/*
 * Tints the attached Image from MorningColor to NoonColor, then from NoonColor to AfternoonColor,
 * moving the blend forward by FadingSpeed per second each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorEffect : MonoBehaviour
{
    public float FadingSpeed = 1f;
    public Color MorningColor;
    public Color NoonColor;
    public Color AfternoonColor;

    private float _step;
    private bool _isFading = true;
    private Image _currentImage;
    private Color _currentColor, _targetColor;

    // Start is called before the first frame update
    void Start()
    {
        _currentImage = GetComponent<Image>();
        _currentImage.color = MorningColor;
        _currentColor = MorningColor;
        _targetColor = NoonColor;
    }

    // Update is called once per frame
    void Update()
    {
        if (!_isFading) { return; }

        _currentImage.color = Color.Lerp(_currentColor, _targetColor, _step);
        _step += FadingSpeed * Time.deltaTime;
        // When the morning leg ends, the noon-to-afternoon leg replaces it and the step resets.
        // After that leg, Color.Lerp clamps the step at 1, so the image stays at AfternoonColor.
        if (_step >= 1f)
        {
            if (_currentColor == NoonColor)
            {
                _isFading = true;
            }
            else
            {
                _currentColor = NoonColor;
                _targetColor = AfternoonColor;
                _step = 0f;
            }
        }
    }
}
