/*
 * Shows up to six buttons, each tied to a callback the caller passes in. Initialize first hides
 * every button in the btn list, then shows and stores a callback only for the indexes that
 * received a non-null action. The public OnClickButton methods run the stored callback for their
 * index, so a button at index n reaches the action given as the nth argument.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Lean.Localization;

namespace Game_2
{
    public class Game2Form : MonoBehaviour
    {
        public GameObject bg;
        public GameObject videoRoot;
        public GameObject selectionRoot;
        public GameObject characterRoot;
        public GameObject itemRoot;
        public GameObject maxIndexRoot;

        public GameObject prefabSelection;
        public TMP_Text questsCount;
        public FillBar_2 fillbar;
        public GameHelper helper;
        public List<Image> image;
        public List<Button> btn;

        /// <summary>
        /// Callbacks saved by Initialize, one per button index from 0 to 5.
        /// </summary>
        private Action ClickButton_0;
        private Action ClickButton_1;
        private Action ClickButton_2;
        private Action ClickButton_3;
        private Action ClickButton_4;
        private Action ClickButton_5;

        /// <summary>
        /// btn must hold an entry at every index whose callback is given, or indexing throws;
        /// unused trailing buttons can be left out of the call.
        /// </summary>
        public void Initialize(Action ClickButton_0 = null,
            Action ClickButton_1 = null,
            Action ClickButton_2 = null,
            Action ClickButton_3 = null,
            Action ClickButton_4 = null,
            Action ClickButton_5 = null)
        {
            // Every button starts hidden so that only those given a callback below become visible.
            for (int i = 0; i < btn.Count; i++)
            {
                btn[i].gameObject.SetActive(false);
                btn[i].enabled = false;
            }

            // For example, Initialize(a, null, c) shows btn[0] and btn[2] and leaves the rest
            // hidden.
            if (ClickButton_0 != null)
            {
                btn[0].gameObject.SetActive(true);
                this.ClickButton_0 = ClickButton_0;
            }

            if (ClickButton_1 != null)
            {
                btn[1].gameObject.SetActive(true);
                this.ClickButton_1 = ClickButton_1;
            }

            if (ClickButton_2 != null)
            {
                btn[2].gameObject.SetActive(true);
                this.ClickButton_2 = ClickButton_2;
            }

            if (ClickButton_3 != null)
            {
                btn[3].gameObject.SetActive(true);
                this.ClickButton_3 = ClickButton_3;
            }

            if (ClickButton_4 != null)
            {
                btn[4].gameObject.SetActive(true);
                this.ClickButton_4 = ClickButton_4;
            }

            if (ClickButton_5 != null)
            {
                btn[5].gameObject.SetActive(true);
                this.ClickButton_5 = ClickButton_5;
            }
        }

        /// <summary>
        /// The null-conditional call makes this do nothing when no callback has been stored for
        /// index 0.
        /// </summary>
        public void OnClickButton_0()
        {
            ClickButton_0?.Invoke();
        }

        public void OnClickButton_1()
        {
            ClickButton_1?.Invoke();
        }

        public void OnClickButton_2()
        {
            ClickButton_2?.Invoke();
        }

        public void OnClickButton_3()
        {
            ClickButton_3?.Invoke();
        }

        public void OnClickButton_4()
        {
            ClickButton_4?.Invoke();
        }

        public void OnClickButton_5()
        {
            ClickButton_5?.Invoke();
        }
    }
}
