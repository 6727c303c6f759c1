/*
 * Holds serializable settings and small actions for mini-game steps: a transform tween
 * description, particle playback, a delayed callback, cycling through animator trigger names, and
 * switching input on tagged objects. Each class is a plain object configured in the inspector and
 * run by its caller. The delayed action borrows a scene component to run its timer, so a
 * "MiniGame" object with a MonoBehaviour must exist when it is used.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using TMPro;

namespace MiniGameFrameWork
{
    [System.Serializable]
	public class AnimTransformAttribute
	{
		public eTrasformType mType;
		public float mDuration;
		public bool mIsInfinityLoop;
		public int mNumOfLoop;
		public eAnimTransformLoopType mLoopType;
		public Vector3 mTarget;
		~AnimTransformAttribute()
		{
		}
	}
	[System.Serializable]
	public class AnimVFXPlayAttribute
	{
		public ParticleSystem mVFX;
		public bool mIsForceUpdatePos;
		public bool mIsInfinityLoop;
		public void DoAction(GameObject obj)
		{
			if (mVFX != null)
			{
				if (mIsForceUpdatePos)
				{
					// Moves the effect to the target's UI position before playing, so obj must
					// carry a RectTransform.
					mVFX.gameObject.transform.position = obj.GetComponent<RectTransform>().position;
				}
				mVFX.Play();
			}
		}
	}
	[System.Serializable]
	public class DelayActionAttribute
    {
        public float mDelayTime;
        public delegate void FinishCallback();
        public FinishCallback mFinishCallback;
        public void DoAction(FinishCallback cb)
		{
			mFinishCallback = cb;
			// This plain class cannot start coroutines, so the wait runs on the first
			// MonoBehaviour of the object named "MiniGame"; each call replaces the stored
			// callback.
			GameObject.Find("MiniGame").gameObject.GetComponent<MonoBehaviour>().StartCoroutine(PlaySequence());
		}
		IEnumerator PlaySequence()
        {
			yield return new WaitForSeconds(mDelayTime);
            if (mFinishCallback != null)
            {
                mFinishCallback();
            }
        }
    }
	[System.Serializable]

	public class AnimtorAttribute
	{
		public List<string> mListTrigger;
		int mTriggerIndex = 0;
		public string GetTriggerName()
		{
			// With three triggers, successive calls return indices 0, 1, 2, then wrap to 0.
			mTriggerIndex = Mathf.Clamp(mTriggerIndex, 0, mListTrigger.Count - 1);
			string triggerName = mListTrigger[mTriggerIndex];
			mTriggerIndex++;
			if (mTriggerIndex >= mListTrigger.Count)
			{
				mTriggerIndex = 0;
			}
			return triggerName;
		}
	}
	[System.Serializable]
    public class DisableInteractionAttribute
    {
        public bool IsActive;

        List<GameObject> triggerList;

        public void DoAction()
        {
			// The list is rebuilt on every call, so objects spawned since the last call are
			// included; only tagged objects with an EventTrigger are toggled.
			triggerList = GameObject.FindGameObjectsWithTag("MGame_GP_Object").Where(x => x.GetComponent<UnityEngine.EventSystems.EventTrigger>() != null).ToList();

			 foreach (var obj in triggerList)
            {
                obj.GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled = IsActive;
            }
        }
    }

}
