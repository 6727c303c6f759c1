using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using UnityEngine.Networking;

namespace StoryGame
{

#if UNITY_EDITOR || UNITY_EDITOR_WIN
using UnityEditor;
#endif

	public class StoryPageCtrl : MonoBehaviour
	{
		public void SetCoverInfor(string storyname, string author)
		{

			Debug.Log("Set Cover--------------");
			mFrontPage.transform.Find("TextStory").gameObject.SetActive(false);
			mCoverpageUI.SetActive(true);
			mStoryName.text = storyname;
			if (Define.IsIpad())
			{
				Debug.Log("----------------------------------------------------------------");
				TextMeshProUGUI storyNameText = mStoryName.gameObject.GetComponent<TextMeshProUGUI>();
				storyNameText.alignment = TextAlignmentOptions.TopLeft;
				storyNameText.enableAutoSizing = false;
				storyNameText.fontSize = 40f;
				storyNameText.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(450, 120);
				storyNameText.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(-80f, 78f);
			}
			mAuthor.text = author;
			
			if (Define.IsIpad())
			{
				Debug.Log("----------------------------------------------------------------");
				TextMeshProUGUI authorText = mStoryName.gameObject.GetComponent<TextMeshProUGUI>();
				authorText.alignment = TextAlignmentOptions.TopLeft;
				authorText.enableAutoSizing = false;
				authorText.fontSize = 40f;
				authorText.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(450, 120);
				authorText.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(-80f, 78f);
			}
		}

		public bool IsStudyDone()
		{
			return mIsStudyDone;
		}

		public bool IsAllowAutoNext()
		{
			return !mIsManualStartpage;
		}

		public bool IsPageStartedPlay()
		{
			return mIsPageStarted;
		}

		public void TurnOffManualStartpage()
		{
			mIsManualStartpage = true;
		}

		void OnDestroy()
		{
            mBackPage.GetComponent<Image>().sprite = null;
            mFrontPage.GetComponent<Image>().sprite = null;

            mFrontPage = null;
            mBackPage = null;
            ParticleStarPrefab = null;
            _pointStarObj = null;
            mAudio = null;
            mGoodJobAudio = null;
            mNotBadAudio = null;
            mPerfectAudio = null;
            mExellentAudio = null;
            mRetryAudio = null;
            mPageTransAudio = null;

            mRecordBtn = null;

        }

        public void ManualStarPage() {
			if (mIsManualStartpage || mIsPageStarted)
			{
				return;
			}
			PlayPage();
			mIsManualStartpage = true;
		}

		public void UserClickPlayAudio() {
			mAllowAutoNext = false;
			if (mAudio != null) {
				mAudioPlayer.PlayOneShot (mAudio);
			}
		}
		public void AssignTeacher(LorrorixSmartTeacherCtrl t) {
			mSmartTeacher = t;
			mSmartTeacher.RegisterReceiveResult (OnReceiveFinalResult);
		}

		public void SetCoverPage(bool iscover) {
			mIsCoverPage = iscover;
		}

		public delegate void OnPageDone(int pageIndex);
		public delegate void OnPageTransitionDone(int pageIndex, ePageTransition trans);
		public delegate void PageScoreCallback (int pageIndex, int score, string text, int time, string typeGame, string rateTimeOut);

		List<OnPageTransitionDone> mListTranstionDoneCB = new List<OnPageTransitionDone>();
		List<OnPageDone> mListPageDoneCB = new List<OnPageDone>();
		List<PageScoreCallback> mListPageScoreCB = new List<PageScoreCallback> ();
		public void RegisterTrasnCB(OnPageTransitionDone cb) {
			mListTranstionDoneCB.Add (cb);
		}
		public void RegisterPageDoneCB(OnPageDone cb) {
			mListPageDoneCB.Add (cb);
		}
		public void RegisterPageScoreCB(PageScoreCallback cb) {
			mListPageScoreCB.Add (cb);
		}
		public void Start()
		{
			mTextFocusCtrl = this.gameObject.GetComponent<TextFocusCtrl>();
			if (mFrontPage)
			{
				mFrontPage.transform.Find("TextStory").gameObject.GetComponent<TextMeshProUGUI>().text = mStoryText;;
			}
			if (mBackPage)
			{
				mBackPage.transform.Find("Image").GetComponent<Image>().sprite = mStoryImage;
			}

			if (mTextFocusCtrl)
			{
				float audioLength = 1.0f;
				if (mAudio)
				{
					audioLength = mAudio.length;
				}
				mTextFocusCtrl.Init(mStoryText, mFocusConfigString, audioLength);
			}

			switch (mCurrentStage)
			{
				case ePageStage.ePage_front:
					this.gameObject.GetComponent<RectTransform>().localRotation = Quaternion.Euler (0f, 180f, 0);
					mFrontPage.SetActive(true);
					mBackPage.SetActive(false);
					break;
				case ePageStage.ePage_back:
					this.gameObject.GetComponent<RectTransform>().localRotation = Quaternion.Euler (0f, 0, 0);
					mFrontPage.SetActive (false);
					mBackPage.SetActive (true);
					break;
			}
			mIsStarted = true;
			if (mIsCoverPage) {
				PlayPage();
			}

			mPageNumberTxt.text = mPageId + "/" + (this.gameObject.transform.parent.childCount - 1);
			if (!mIsRequireReading || mIsCoverPage) {
				mReadingPartObjs.SetActive(false);
			}
		}

		public bool IsCoverPage() {
			return mIsCoverPage;
		}
		public void AssigneAudioPlayer(AudioSource source) {
			mAudioPlayer = source;
		}

		public void PlayPage() {
			mIsPageStarted = true;
			if (mAudio != null) {
				mAudioPlayer.PlayOneShot (mAudio);
			}
			if (mIsRequireReading && !mIsCoverPage)
			{
				float invokeTime = mAudio != null ? mAudio.length : 0f;
				Invoke ("StartReadingPart", invokeTime);
			} else {
				mScore = 100;
				float invokeTime = mAudio != null ? mAudio.length : 0f;
				Invoke ("PageDone", invokeTime);
			}
		}


		public GameObject ParticleStarPrefab;
		public GameObject _pointStarObj;
        public void ShowStarEffect(int numOfStar)
		{
			ParticleStarPrefab.GetComponent<starFxController>().ea = numOfStar;
			_pointStarObj = Instantiate(ParticleStarPrefab, mReadingPartObjs.transform);
		}

		int mScore = 0;
		bool isReceivedResult = false;
		public void OnReceiveFinalResult(int totalScore, Dictionary<string, int> mListWordScore) {
			mScore = totalScore;

			Debug.Log (" Page OnReceiveFinalResult: " + totalScore);
			CancelInvoke ("StopSpeaking");
			StopSpeaking ();
			isReceivedResult = true;
		}



		List<bool> mDetailScore = new List<bool>();
		void StartReadingPart()
		{
			mDetailScore.Clear ();

			string[] listWord = mStoryText.Split (' ');
			foreach (string s in listWord) {
				mDetailScore.Add (false);
			}
			mSmartTeacher.SetCorrectString(mStoryText);
			mScore = 0;
			mSmartTeacher.RegisterReceiveResult (OnReceiveFinalResult);
			mSmartTeacher.StarListion();
			mRecordBtn.PlayRecording();
			isReceivedResult = false;
			mReceivedPoint = false;
			float stopTime = 7;
			Invoke ("StopSpeaking", stopTime);
		}


		bool mReceivedPoint = false;
		Coroutine mCaculatePointSlave;
		void StopSpeaking()
		{
			mSmartTeacher.StopListion ();
			if (AppConfig.GetInstance().mIsWin7Build == true && mScore == 0)
			{
				mScore = mSmartTeacher.GetTemScore ();
			}
			if (this.gameObject.activeSelf == true && mReceivedPoint == false) {
				mCaculatePointSlave = StartCoroutine(CaculateResult());
				mReceivedPoint = true;
			}
		}

		IEnumerator CaculateResult()
		{
			mRecordBtn.StopRecording();
			yield return new WaitForSeconds (1);
			Debug.Log ("----CaculateResult listion----");
			mTextFocusCtrl.ClearFocus ();
			if (mScore == 0)
			{
				mScore = mSmartTeacher.GetTemScore ();
			}
			if (mScore == 0)
			{
				if (isReceivedResult)
				{
					UsingFirebaseAnalytic.instance.ISpeak_Tracking("Ispeak_RealPoint_0", "ISpeakResponse", "NotEmpty");
				} else
				{
					UsingFirebaseAnalytic.instance.ISpeak_Tracking("Ispeak_RealPoint_0", "ISpeakResponse", "Empty");
				}
				if (mSmartTeacher.mIsServiceOK && mSmartTeacher.mIsPermiosionOk)
				{
					UsingFirebaseAnalytic.instance.ISpeak_Tracking("Ispeak_Content_Point0", "IspeakContent", mStoryText);
				}
			}
			int numOfStar = 0;

			if (mScore >= 50) {
				if (mScore >=75) {
					ShowStarEffect (3);
					numOfStar = 3;
				} else {
					ShowStarEffect (2);
					numOfStar = 2;
				}
				StartCoroutine(EndReadingPart(numOfStar));

			}else {
				if (mScore > 0) {
					numOfStar = 1;
					ShowStarEffect (1);
				} else {
					numOfStar = 0;
					ShowStarEffect (0);
				}
				if (mNumOfRetry == 0) {
					mNumOfRetry++;
					StartCoroutine(RetryTurn());
				} else {
					StartCoroutine(EndReadingPart(numOfStar));
				}
					
				}

		}

		IEnumerator RetryTurn() {

			yield return new WaitForSeconds (1.05f);
			float retryTime = mRetryAudio.length;
			mAudioPlayer.PlayOneShot ( mRetryAudio);
			yield return new WaitForSeconds(retryTime + 0.75f);
			mTextFocusCtrl.ClearFocus();
			mSmartTeacher.SetCorrectString(mStoryText);
			Destroy(_pointStarObj.gameObject);
			this.StartReadingPart();
		}

		IEnumerator EndReadingPart(int stars) {
			yield return new WaitForSeconds (1.5f);
			if (stars == 0) {
				mAudioPlayer.PlayOneShot(mNotBadAudio);
			} else if (stars == 1 || stars == 2) {
				mAudioPlayer.PlayOneShot(mGoodJobAudio);
			} else {
				if (Random.Range (0, 2) == 0) {
					mAudioPlayer.PlayOneShot(mPerfectAudio);
				} else {
					mAudioPlayer.PlayOneShot(mExellentAudio);
				}
			}
			yield return new WaitForSeconds(1.5f);
			PageDone();
		}
		
		public void SetStage(ePageStage newStage)
		{
			mCurrentStage = newStage;
			if (mIsStarted == false)
				return;
			switch (mCurrentStage)
			{
				case ePageStage.ePage_front:
					this.gameObject.GetComponent<RectTransform>().localRotation = Quaternion.Euler (0, 180f, 0);
					mFrontPage.SetActive(true);
					mBackPage.SetActive(false);
					break;
				case ePageStage.ePage_back:
					this.gameObject.GetComponent<RectTransform>().localRotation = Quaternion.Euler (0f, 0, 0);
					mFrontPage.SetActive (false);
					mBackPage.SetActive (true);
					break;
			}
		}

		public void Init(string text, AudioClip Audio, Sprite image, string focusData)
		{
			mAudio = Audio;
			mStoryText = text;
			mStoryImage = image;
			mFocusConfigString = focusData;
			mDetailScore.Clear ();
			string[] listWord = mStoryText.Split (' ');
			foreach (string s in listWord) {
				mDetailScore.Add (false);
			}
            #region Old background Text
            if (mFrontPage)
			{
				TextMeshProUGUI textStory = mFrontPage.transform.Find("TextStory").gameObject.GetComponent<TextMeshProUGUI>();
				textStory.text = text;

				if (Define.IsIpad()) {
                    textStory.alignment = TextAlignmentOptions.TopLeft;
                    textStory.enableAutoSizing = false;
                    textStory.fontSize = 40f;
                    textStory.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(450, 275);
                    textStory.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(-65f, -45f);
                }
			}
			if (mBackPage)
			{
				mBackPage.transform.Find("Image").GetComponent<Image>().sprite = mStoryImage;
			}
			if (mTextFocusCtrl)
			{
				float audioLength = 1.0f;
				if (mAudio)
				{
					audioLength = mAudio.length;
				}
				mTextFocusCtrl.Init(mStoryText, mFocusConfigString, audioLength);
			}
            #endregion
        }

		bool mAllowAutoNext = true;

		private void PageDone()
		{
			mIsStudyDone = true;
			mNumOfRetry = 0;
			if (!mIsCoverPage)
			{
				SendPageScore();
			}
			foreach (OnPageDone cb in mListPageDoneCB)
			{
				if (cb != null)
				{
					cb(mPageId);
				}
			}

			if (_pointStarObj)
			{
				Destroy(_pointStarObj.gameObject);
			}

		}

		public void SendPageScore()
		{
			foreach (PageScoreCallback cb in mListPageScoreCB)
			{
				if (cb != null)
				{
					cb(mPageId, mScore,mStoryText, 0,"Story",null);
				}
			}
		}

		public bool IsDoneJob()
		{
			return false;
		}
		public void OnGetResult()
		{

		}

		public void PlayAudio()
		{

		}

		public void SetReadingRequired(bool isReadingRequired)
		{
			mIsRequireReading = isReadingRequired;
		}

		public void TransitionPage(ePageTransition trans)
		{
			if (mIsTransitioning)
			{
				return;
			}
			switch (trans)
			{
				case ePageTransition.ePage_Next:
					DoTransition(trans);
					return;
				case ePageTransition.ePage_Previous:
					DoTransition(trans);
					return;
				default:
					return;
			}
		}

		void DoTransition(ePageTransition trans)
		{
			mIsPageStarted = false;
			mIsManualStartpage = false;
            mAudioPlayer.PlayOneShot(mPageTransAudio);
			Vector3 target = new Vector3(0, 0, 0);
			if (trans == ePageTransition.ePage_Previous)
			{
				target = new Vector3(0, 180, 0);
			} else if (trans == ePageTransition.ePage_Next)
			{
				target = new Vector3(0, 0, 0);
			}
			mIsTransitioning = true;

			this.gameObject.GetComponent<Canvas>().sortingOrder = 2;
			this.gameObject.GetComponent<RectTransform> ().DOLocalRotate (target, mStransitionDuration).OnUpdate (delegate {
				if (trans == ePageTransition.ePage_Next) {
					if (mCurrentStage == ePageStage.ePage_front && this.gameObject.GetComponent<RectTransform> ().localEulerAngles.y <= 90) {
						mCurrentStage = ePageStage.ePage_back;
						mFrontPage.SetActive (false);
						mBackPage.SetActive (true);
					} 
				} else if (trans == ePageTransition.ePage_Previous) {
					if (mCurrentStage == ePageStage.ePage_back && this.gameObject.GetComponent<RectTransform> ().localEulerAngles.y >= 90) {
						mCurrentStage = ePageStage.ePage_front;
						mFrontPage.SetActive (true);
						mBackPage.SetActive (false);
					} 
				}
			}).OnComplete(delegate
				{
					this.gameObject.GetComponent<Canvas>().sortingOrder = 1;
					mIsTransitioning = false;
					foreach (OnPageTransitionDone cb in mListTranstionDoneCB)
					{
						if (cb != null)
						{
							cb(mPageId, trans);
						}
					}
				});

		}

		public void CancleAllTask() {
			CancelInvoke ();
			if (mAudioPlayer.isPlaying) {
                mAudioPlayer.Stop();
			}
			if (_pointStarObj != null) {
				Destroy (_pointStarObj.gameObject);
			}
			mRecordBtn.StopRecording ();
			mSmartTeacher.StopListion ();
			mTextFocusCtrl.ClearFocus ();
			StopAllCoroutines ();
			if (mCaculatePointSlave != null)
            {
				StopCoroutine (mCaculatePointSlave);
				mCaculatePointSlave = null;
			}


		}

		public int mPageId;
		public ePageStage mCurrentStage;
		public float mStransitionDuration;

		public TextMeshProUGUI mPageNumberTxt;
		public GameObject mReadingPartObjs;

		public GameObject mFrontPage;
		public GameObject mBackPage;

		public RecordButtonCtrl mRecordBtn;

		string mStoryText;
		string mFocusConfigString;
		Sprite mStoryImage;
		AudioClip mAudio;
		public AudioClip mGoodJobAudio;
		public AudioClip mNotBadAudio;
		public AudioClip mPerfectAudio;
		public AudioClip mExellentAudio;
		public AudioClip mRetryAudio;
		public AudioClip mPageTransAudio;
		bool mIsStarted = false;
		TextFocusCtrl mTextFocusCtrl;

		AudioSource mAudioPlayer;
		bool mIsTransitioning = false;
		bool mIsRequireReading = false;
		bool mIsCoverPage = false;
		bool mIsStudyDone = false;
		bool mIsPageStarted = false;
		bool mIsManualStartpage = false; // Turn On if  force start page via User action

		// Read & listen
		LorrorixSmartTeacherCtrl mSmartTeacher;

		int mNumOfRetry = 0;
		public float mTimeToNext;

		public GameObject mCoverpageUI;
        public TextMeshProUGUI mStoryName;
		public TextMeshProUGUI mAuthor;

	}
}
