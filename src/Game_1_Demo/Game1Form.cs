/*
 * Wires up to four optional click actions to the buttons in btn, slot N to btn[N], and holds the
 * scene references of a game form. Initialize hides every button, then shows only the slots given
 * an action and stores that action. The OnClickButton_N methods, reached from the buttons, invoke
 * the stored action of their slot.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game_1_Demo
{
    public class Game1Form : MonoBehaviour
    {
        public GameObject bg;
        public GameObject videoRoot;
        public GameObject selectionRoot;
        public GameObject characterRoot;
        public GameObject itemRoot;
        public GameObject maxIndexRoot;

        public GameObject prefabSelection;
        public TMP_Text questsCount;
        public FillBar fillbar;
        public GameHelper helper;
        public List<Image> image;
        public List<Button> btn;

        private Action ClickButton_0;
        private Action ClickButton_1;
        private Action ClickButton_2;
        private Action ClickButton_3;

        /// <summary>
        /// Every button is hidden first, so only slots given a non-null action end up visible. Slot
        /// N always maps to btn[N].
        /// </summary>
        public void Initialize(Action ClickButton_0 = null, Action ClickButton_1 = null, Action ClickButton_2 = null, Action ClickButton_3 = null)
        {
            // Hides every button first, so buttons beyond index 3 and slots given no action stay
            // hidden.
            for (int i = 0; i < btn.Count; i++)
            {
                btn[i].gameObject.SetActive(false);
                btn[i].enabled = false;
            }

            // btn must have an entry for each slot given an action; slot 3 needs at least four
            // entries, or indexing throws.
            if (ClickButton_0 != null)
            {
                btn[0].gameObject.SetActive(true);
                // A null argument leaves any action stored by an earlier call in place, and that
                // slot is only hidden.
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
        }

        public void OnClickButton_0()
        {
            // A slot that never received an action does nothing when clicked.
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
    }
}
