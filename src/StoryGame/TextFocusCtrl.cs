/*
 * Highlights the words of a sentence as narration plays, by rewriting the TextMeshPro text with
 * colour rich-text tags. Init splits the sentence into words and gives each word a time. After
 * StartPlayAutoFocus, Update advances a timer and highlights one word at a time once that word's
 * time is reached. After the last word it restores the plain sentence. ClearFocus resets the text
 * and stops playback, so Init must run before any focus call.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Newtonsoft.Json;

namespace StoryGame
{
	public class TextFocusData
	{
		public List<float> FocusTimeConfig {get;set;}
	}
	public class TextFocusAttribute
	{
		public string mWord;
		public float mPlayTime;
	}
	public class TextFocusCtrl : MonoBehaviour {

		/// <summary>
		/// Must be assigned in the inspector; every focus method writes to it.
		/// </summary>
		public TextMeshProUGUI mTextObj;

		string mSentence;
		List<string> mListWords;
		List<TextFocusAttribute> mListAttribute;
		TextFocusData mFocusData;
		public TextFocusCtrl()
		{
			mListWords = new List<string>();
			mListAttribute = new List<TextFocusAttribute>();
		}
		~TextFocusCtrl()
		{

		}

		public void Start()
		{
			mTextObj.text = mSentence;
		}

		public void ClearFocus()
		{
			mTextObj.text = mSentence;
			mIsStated = false;
			mTimer = 0;
			mAutoFocusIndex = 0;
		}
		public void Init(string text, string timelineData, float audioLengh)
		{
			mSentence = text;
			string[] listWords = mSentence.Split(' ');
			foreach (string s in listWords)
			{
				// The word list is not cleared here, so each Init call appends to the words
				// already stored, and the same holds for the attribute list.
				mListWords.Add(s);
			}
			bool hasConfig = true;
			// The literal "Empty" means there is no timeline; any other string is parsed as JSON.
			if (timelineData.Equals("Empty"))
			{
				hasConfig = false;
			}
			if (hasConfig)
			{
				mFocusData =  JsonConvert.DeserializeObject<TextFocusData>(timelineData);
			}
			int totalWord = mListWords.Count;
			for (int i = 0; i < totalWord; i++)
			{
				 TextFocusAttribute att= new TextFocusAttribute();
				att.mWord = mListWords[i];
				if (hasConfig)
				{
					// Times are spread over the first 80% of the audio: with 5 words and 10 s of
					// audio they are 0, 1.6, 3.2, 4.8 and 6.4 s.
					att.mPlayTime = (float)((float)(i) / totalWord) * audioLengh * 0.8f;
				} else
				{
					// With no config every word shares 1 s, so the words highlight on consecutive
					// frames after the first second.
					att.mPlayTime = 1f;
				}
				mListAttribute.Add(att);
			}
			mTextObj.text = mSentence;
		}

		public void SetFocus(List<bool> listFocus)
		{
			// The flags must match the words one to one; otherwise the text is left unchanged.
			if (listFocus.Count == mListAttribute.Count)
			{
				string updatedText = "";
				int totalWord = mListAttribute.Count;
				for (int i = 0; i < totalWord; i++)
				{
					if (listFocus[i] == true)
					{
						updatedText = updatedText + "<color=#13c6f8>" + mListAttribute[i].mWord + "</color> ";
					}
					else
					{
						updatedText = updatedText + mListAttribute[i].mWord + " ";
					}
				}
				mTextObj.text = updatedText;
			} else
			{
				Debug.Log("WARNING!!!!  the data is not match");
			}

		}
		public void SetFocusOnce(string text, int index, Color color)
		{
			int startIndex = mSentence.IndexOf(text);
			string updatedText = "";
			int totalWord = mListAttribute.Count;
			for (int i = 0; i < totalWord; i++)
			{
				// Only the word at this index is highlighted, with the fixed colour; every word,
				// including the last, is followed by a space.
				if (i == index)
				{
					updatedText = updatedText + "<color=#13c6f8>" + mListAttribute[i].mWord + "</color> ";
				}
				else
				{
					updatedText = updatedText + mListAttribute[i].mWord + " ";
				}
			}
			mTextObj.text = updatedText;
		}

		bool mIsStated = false;
		float mTimer = 0;
		int mAutoFocusIndex =0;
		public void StartPlayAutoFocus()
		{
			mIsStated = true;
		}

		public void Update()
		{
			if (mIsStated)
			{
				mTimer += Time.deltaTime;
				// After the last word, playback resets and the plain sentence is restored 1.3 s
				// later.
				if (mAutoFocusIndex >= mListAttribute.Count)
				{
					mIsStated = false;
					mTimer = 0;
					mAutoFocusIndex = 0;
					Invoke("ClearFocus", 1.3f);
					return;
				}
				TextFocusAttribute att = mListAttribute[mAutoFocusIndex];
				// At most one word advances per frame.
				if (att.mPlayTime <= mTimer)
				{
					SetFocusOnce(att.mWord, mAutoFocusIndex, Color.green);
					mAutoFocusIndex++;
				}
			}
		}
	}

}
