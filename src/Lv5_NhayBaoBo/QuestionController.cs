/*
 * Opens the question panel by scaling it to full size over one second with the given background at
 * its native size, and closes it by scaling it to zero.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
namespace Lv5_NhayBaoBo
{
    public class QuestionController : MonoBehaviour
    {
        [SerializeField] private Image background;
        [SerializeField] private Image fade;

        public void OpenQuestion(Sprite spriteBg)
        {
            transform.DOScale(Vector3.one, 1);
            background.sprite = spriteBg;
            background.SetNativeSize();
        }

        public void CloseQuestion()
        {
            transform.DOScale(Vector3.zero, 1);
        }
    }
}
