/*
 * Scrolls a mesh background's texture in step with a horizontal scroll view, giving a parallax
 * look. Awake caches the renderer's material and publishes the component through the static
 * instance, which is cleared again on destroy. Start hooks the scroll's value-changed event to
 * RepeatBG and may swap in a themed texture.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BackGroundRepeat : MonoBehaviour
{
    public float SlowBG = 5f;
    public MyScrollRect scrollHorizontal;


    public static BackGroundRepeat instance;
    private Material mat;
    void Awake()
    {
        mat = GetComponent<MeshRenderer>().material;
        instance = this;
    }
    private void OnDestroy()
    {
        instance = null;
    }
    private void Start()
    {
        scrollHorizontal.onValueChanged.AddListener(RepeatBG);
        string currentTheme = HomeManager.GetThemeEvent();
        // The themed texture is loaded only when the stored theme matches the current theme event.
        // It replaces the material's texture only if loading returned one.
        if (HomeManager.mCurrentThemeEvent.Equals(currentTheme))
        {
            Texture eventTex = ImagePersistor.LoadTextureByConfig(ResourcesLocation.bgFolder, ResourcesLocation.bg_Home_long);
            if (eventTex)
            {
                mat.mainTexture = eventTex;
            }
        }
    }
    public void ScreenSize()
    {
    }
   
    IEnumerator DelayTime()
    {
        yield return new WaitForSeconds(0.5f);

        Debug.Log("Screen.width" + Screen.width);
        Debug.Log("Screen.height" + Screen.height);
        var height = Camera.main.orthographicSize * 2f;
        var width = height * Screen.width / Screen.height;
        transform.localScale = new Vector3(width, height, 1f);
        scrollHorizontal.onValueChanged.AddListener(RepeatBG);
        GetComponent<MeshRenderer>().material.mainTextureOffset = new Vector2(scrollHorizontal.horizontalNormalizedPosition, 1f);
    }

    void RepeatBG(Vector2 value)
    {
        Vector2 offset = mat.mainTextureOffset;
        // Division binds first, so the offset is the normalized position minus a fixed shift; with
        // SlowBG 5 and position 0.5, 0.5 - 0.41/5 gives 0.418.
        offset.x = scrollHorizontal.horizontalNormalizedPosition - 0.41f / SlowBG;
        mat.mainTextureOffset = offset;
    }
}
