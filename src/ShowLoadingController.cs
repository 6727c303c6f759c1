/*
 * Runs the loading screen: plays a short bird tween sequence, then loads the scene named by
 * nextScene.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShowLoadingController : MonoBehaviour
{
    public GameObject Bird;

    public Transform PointCheckBot;
    public Transform PointCheckLeft;
    public Transform PointCheckRight;
    
    public static string nextScene = "";

    IEnumerator Start()
    {
        // WaitForSeconds follows timeScale, so it is reset to 1 for the timed sequence to run.
        Time.timeScale = 1f;
        //Static biến nextScene sẽ lưu tên scene cần load khi scene Loading được kích hoạt
        yield return StartCoroutine(ShowBirdAnimation());
    }

    IEnumerator ShowBirdAnimation()
    {
        Bird.SetActive(true);
        Bird.transform.position = PointCheckBot.position;
        Bird.transform.DOLocalRotate(Vector3.zero, 0);
        Bird.transform.DOLocalMove(Vector3.zero, 0.35f);
        yield return new WaitForSeconds(0.45f);

        // The 0.2 s turn plus the 0.65 s move outlast the 0.8 s wait, so the bird is hidden before
        // it reaches the left point.
        Bird.transform.DOLocalRotate(new Vector3(0, 0, 90), 0.2f).OnComplete(() =>{

            Bird.transform.DOLocalMove(PointCheckLeft.localPosition, 0.65f);
        });
        yield return new WaitForSeconds(0.8f);
        Bird.SetActive(false);
        yield return new WaitForSeconds(0.05f);
        yield return new WaitForSeconds(0.6f);
        SceneManager.LoadScene(nextScene);
    }

    /// <summary>
    /// Stops the sequence and kills the bird's tweens when this object is destroyed.
    /// </summary>
    private void OnDestroy() {
        StopAllCoroutines();
        Bird.transform.DOKill();
    }
}
