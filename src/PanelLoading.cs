/*
 * Drives a loading screen with DOTween animations, a progress bar and tap effects. Start pulses
 * PhiThuyen's first child, slides Mo1–Mo6 once toward CheckPoint's x and keeps the clouds sliding
 * there endlessly. AddLoadingPercen advances the slider and copies its value into a fill image and
 * a percentage label. Each pointer press spawns a short-lived heart prefab under a shared parent
 * object. Start creates that parent, OnDisable destroys it, OnPointerDown recreates it when
 * needed, and OnDestroy kills the tweens.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class PanelLoading : MonoBehaviour, IPointerDownHandler
{

    public Slider _slider;
    public GameObject FillFake;
    public Text textLoading;

    public GameObject Owl;

    public GameObject PhiThuyen;

    public Transform CheckPoint;
    public Transform PointTo;
    public Transform PointFrom;

    public Transform Mo1;
    public Transform Mo2;
    public Transform Mo3;
    public Transform Mo4;
    public Transform Mo5;
    public Transform Mo6;

    public Transform cloud1;
    public Transform cloud2;
    public Transform cloud3;

    public float ThoiGianMayChay = 4;


    public GameObject HeartFrefab;

    private GameObject _HeartParent;


	private void Start()
	{
        // The parent groups spawned hearts so that OnDisable can remove them all with one Destroy.
        _HeartParent = new GameObject("HeartParent");
        if (PhiThuyen != null)
		{
            // With -1 loops and Yoyo, x scales to 2 and back every 0.15 s for as long as the tween
            // lives.
            PhiThuyen.transform.GetChild(0).DOScaleX(2, 0.15f).SetLoops(-1, LoopType.Yoyo);
        }

        if (FillFake != null)
		{
            // fillAmount runs from 0 to 1, so mirroring the slider assumes the slider also ranges
            // from 0 to 1.
            FillFake.GetComponent<Image>().fillAmount = _slider.value;
        }

        if (Mo1 != null)
        {
            // Each Mo tween runs once, with durations of 30–45 s and start delays of 0, 15, 20 and
            // 25 s, so they cross the screen at different times.
            Mo1.DOLocalMoveX(CheckPoint.localPosition.x, 30, false);
        }
        if (Mo2 != null)
        {
            Mo2.DOLocalMoveX(CheckPoint.localPosition.x, 35, false);
        }
        if (Mo3 != null)
        {
            Mo3.DOLocalMoveX(CheckPoint.localPosition.x, 40, false);
        }
        if (Mo4 != null)
        {
            Mo4.DOLocalMoveX(CheckPoint.localPosition.x, 45, false).SetDelay(15);
        }
        if (Mo5 != null)
        {
            Mo5.DOLocalMoveX(CheckPoint.localPosition.x, 40, false).SetDelay(20);
        }
        if (Mo6 != null)
        {
            Mo6.DOLocalMoveX(CheckPoint.localPosition.x, 35, false).SetDelay(25);
        }


        if (cloud1 != null)
        {
            // After each ThoiGianMayChay-second pass a cloud restarts from its start position;
            // with the default of 4 s, the 2 s and 4 s delays start the clouds at 0, 2 and 4 s.
            cloud1.DOLocalMoveX(CheckPoint.localPosition.x, ThoiGianMayChay, false).SetLoops(-1, LoopType.Restart);
        }

        if (cloud2 != null)
        {
            cloud2.DOLocalMoveX(CheckPoint.localPosition.x, ThoiGianMayChay , false).SetLoops(-1, LoopType.Restart).SetDelay(2);
        }

        if (cloud3 != null)
        {
            cloud3.DOLocalMoveX(CheckPoint.localPosition.x, ThoiGianMayChay, false).SetLoops(-1, LoopType.Restart).SetDelay(4);
        }
    }

    public void AddLoadingPercen(float value)
	{
        // Increments add up across calls, and Slider clamps the value to its min and max.
        _slider.value += value;
        FillFake.GetComponent<Image>().fillAmount = _slider.value;
        // The percentage is floored, e.g. a value of 0.457 shows "Loading...45%".
        textLoading.text = "Loading..." + Mathf.FloorToInt(_slider.value * 100) + "%";
    }


    public void OnPointerDown(PointerEventData eventData)
    {
        if (_HeartParent == null)
        {
            // OnDisable destroys the parent, and a destroyed Unity object compares equal to null,
            // so it is rebuilt here.
            _HeartParent = new GameObject("HeartParent");
        }
        var heart = Instantiate(HeartFrefab, _HeartParent.transform);
        // A depth of 10 places the heart 10 units in front of the main camera when converting from
        // screen to world coordinates.
        heart.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, 10));

        // Each heart removes itself after 2 seconds.
        Destroy(heart, 2);
    }


    private void OnDisable()
    {
        Destroy(_HeartParent);
    }

    private void OnDestroy()
    {
        // Kills the tweens started in Start so they stop driving these transforms.
        PhiThuyen.transform.GetChild(0).DOKill();
        Mo1.DOKill();
        Mo2.DOKill();
        Mo3.DOKill();
        Mo4.DOKill();
        Mo5.DOKill();
        Mo6.DOKill();
        cloud1.DOKill();
        cloud2.DOKill();
        cloud3.DOKill();
    }
}
