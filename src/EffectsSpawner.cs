/*
 * Creates one hidden copy of a mouse-up particle effect at Start and reuses it. PlayMouseUpEffects
 * plays a sound clip, shows that copy and tints its particles with the current paint color.
 */
using UnityEngine;
using unitycoder_MobilePaint;

public class EffectsSpawner : MonoBehaviour
{
    [SerializeField] private GameObject mouseUpVFXPrefab;
    [SerializeField] private AudioClip mouseUpSFX;
    [SerializeField] private AudioSource audioSource;

    private GameObject mouseUpVFX;
    private ParticleSystem mouseUpParticle;

    private void Start()
    {
        if (mouseUpVFXPrefab != null)
        {
            mouseUpVFX = Instantiate(mouseUpVFXPrefab);
            mouseUpParticle = mouseUpVFX.GetComponent<ParticleSystem>();
            mouseUpVFX.SetActive(false);
            
            Resources.UnloadAsset(mouseUpVFXPrefab);
            mouseUpVFXPrefab = null;
        }
    }

    public void PlayMouseUpEffects()
    {
        // Nothing plays if no prefab was assigned at Start, because the copy is then never
        // created.
        if (mouseUpVFX != null)
        {
            audioSource.PlayOneShot(mouseUpSFX);
            mouseUpVFX.SetActive(true);
            mouseUpParticle.startColor = PaintManager.mobilePaint.paintColor;
        }
    }
}
