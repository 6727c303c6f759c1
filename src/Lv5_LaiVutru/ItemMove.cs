/*
 * Reacts when this object's trigger touches a collider tagged "obj", and the int id picks what
 * happens: a coin pickup (0), a fruit pick judged against ManaSpace.n (1 to 3), a hazard that
 * stalls the ship (4 and 5), or a sound cue (9). The reacting branches for ids 0 to 5 disable this
 * collider and schedule a TaskUtil.Delay callback that re-enables it and restores the sprite or
 * animation. The coin and correct-fruit branches also put the object back at its start position,
 * so it can be hit again when its lane scrolls round. All shared state, such as score, the isTrue
 * flags and n, lives on the ManaSpace singleton.
 */
using Lv5_LaiVutru;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;

namespace Lv5_LaiVutru
{
    public class ItemMove : MonoBehaviour
    {
        /// <summary>
        /// Chooses the branch in OnTriggerEnter2D; 0, 1, 2, 3, 4, 5 and 9 have behaviour, and any
        /// other value ignores the contact.
        /// </summary>
        public int id;

        [SerializeField]
        private Sprite sp;

        [SerializeField]
        private Image im;

        /// <summary>
        /// Spine animation name set on track 0 when a coin (id 0) or hazard (ids 4 and 5) is hit.
        /// </summary>
        [SerializeField]
        private string str;

        private SkeletonGraphic skeleton;

        /// <summary>
        /// Shown only while a coin is being collected, and hidden again by the delayed reset.
        /// </summary>
        public SkeletonGraphic skeEffect;

        /// <summary>
        /// Start-of-play local position; the coin and correct-fruit resets write it back so the
        /// object returns to its slot inside the scrolling parent.
        /// </summary>
        Vector2 v;

        void Start()
        {
            v = transform.localPosition;
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // Contacts from colliders with any other tag do nothing.
            if (collision.gameObject.tag == "obj")
            {
                if (id == 0)
                {
                    skeleton = GetComponent<SkeletonGraphic>();
                    // Fades the coin to 0 over 1 second while the DOMove below flies it to posCoin
                    // in the same second.
                    skeleton.DOFade(0, 1);
                    // Raises this Canvas above its siblings during the flight; the reset lowers it
                    // again.
                    transform.GetComponent<Canvas>().overrideSorting = true;
                    // Stops a second trigger during the 2.8 second window; without it one coin
                    // could score several times.
                    GetComponent<CircleCollider2D>().enabled = false;

                    skeleton.AnimationState.SetAnimation(0, str, true);

                    skeEffect.gameObject.SetActive(true);
                    skeEffect.AnimationState.SetAnimation(0, "coin_disappear", true);
                    // Score rises by 2 at contact, before any animation ends.
                    ManaSpace.instance.scoreCoin();
                    transform.DOMove(ManaSpace.instance.posCoin.position, 1).OnComplete(() =>
                    {
                        skeleton.AnimationState.SetAnimation(0, str, true);
                    });
                    ManaSpace.instance.SoundCoin();
                    // Runs 2.8 seconds after contact, well after the 1 second flight, restoring
                    // full alpha, position v, sorting, the hidden effect and the collider.
                    TaskUtil.Delay(this, () =>
                    {
                        skeleton.DOFade(1, 0.1f);
                        transform.localPosition = v;
                        transform.GetComponent<Canvas>().overrideSorting = false;
                        skeEffect.gameObject.SetActive(false);
                        GetComponent<CircleCollider2D>().enabled = true;
                    }, 2.8f);
                }
                if (id == 1)
                {
                    // Counts as correct only when n is 1; n of 0 or 2 takes the wrong-answer path
                    // in Item().
                    if (ManaSpace.instance.n == 0 || ManaSpace.instance.n == 2)
                    {
                        Item();
                    }
                    else
                    {
                        // The flag is set before the check at the Ending call, so the last of the
                        // three fruits collected is the one that triggers the ending.
                        ManaSpace.instance.isTrue1 = true;
                        ManaSpace.instance.Bravo();
                        transform.GetComponent<Canvas>().overrideSorting = true;
                        GetComponent<CircleCollider2D>().enabled = false;
                        SoundControl.instance.PlayAudioCorrectAnswer();
                        if (ManaSpace.instance.isTrue2 && ManaSpace.instance.isTrue3)
                        {
                            ManaSpace.instance.Ending();
                        }
                        // When the 1 second flight ends, the fruit fades out, the label box shows
                        // "cherry", tItem clears it 1.5 seconds later, and scoreItem adds 5.
                        transform.DOMove(ManaSpace.instance.posItem.transform.position, 1).OnComplete(() =>
                        {
                            gameObject.transform.GetComponent<Image>().DOFade(0, 0.1f);
                            ManaSpace.instance.tItem();
                            ManaSpace.instance.boxText.SetActive(true);
                            ManaSpace.instance.textItem.text = "cherry";
                            ManaSpace.instance.scoreItem();
                            transform.DOKill(gameObject);
                        });
                        TaskUtil.Delay(this, () =>
                        {
                            // Duration 0 restores full alpha instantly, then the fruit returns to
                            // v with the collider back on.
                            gameObject.transform.GetComponent<Image>().DOFade(1, 0);
                            transform.localPosition = v;
                            transform.GetComponent<Canvas>().overrideSorting = false;
                            GetComponent<CircleCollider2D>().enabled = true;
                        }, 2.8f);
                    }
                }
                if (id == 2)
                {
                    // Correct only when n is 0; it uses the same flow as id 1 with "banana", and
                    // its reset waits 3 seconds rather than 2.8.
                    if (ManaSpace.instance.n == 1 || ManaSpace.instance.n == 2)
                    {
                        Item();
                    }
                    else
                    {
                        ManaSpace.instance.isTrue2 = true;
                        ManaSpace.instance.Bravo();
                        transform.GetComponent<Canvas>().overrideSorting = true;
                        GetComponent<CircleCollider2D>().enabled = false;
                        SoundControl.instance.PlayAudioCorrectAnswer();
                        if (ManaSpace.instance.isTrue1 && ManaSpace.instance.isTrue3)
                        {
                            ManaSpace.instance.Ending();
                        }
                        transform.DOMove(ManaSpace.instance.posItem.transform.position, 1).OnComplete(() =>
                        {
                            gameObject.transform.GetComponent<Image>().DOFade(0, 0.1f);
                            ManaSpace.instance.tItem();
                            ManaSpace.instance.boxText.SetActive(true);
                            ManaSpace.instance.textItem.text = "banana";
                            ManaSpace.instance.scoreItem();
                            transform.DOKill(gameObject);
                        });
                        TaskUtil.Delay(this, () =>
                        {
                            gameObject.transform.GetComponent<Image>().DOFade(1, 0);
                            transform.localPosition = v;
                            transform.GetComponent<Canvas>().overrideSorting = false;
                            GetComponent<CircleCollider2D>().enabled = true;
                        }, 3);
                    }
                }
                if (id == 3)
                {
                    // Correct only when n is 2. Here the Ending check comes after DOMove, but the
                    // flag is already set, so the result matches the other fruits.
                    if (ManaSpace.instance.n == 0 || ManaSpace.instance.n == 1)
                    {
                        Item();
                    }
                    else
                    {
                        ManaSpace.instance.isTrue3 = true;
                        ManaSpace.instance.Bravo();
                        transform.GetComponent<Canvas>().overrideSorting = true;
                        GetComponent<CircleCollider2D>().enabled = false;
                        SoundControl.instance.PlayAudioCorrectAnswer();
                        transform.DOMove(ManaSpace.instance.posItem.transform.position, 1).OnComplete(() =>
                        {
                            gameObject.transform.GetComponent<Image>().DOFade(0, 0.1f);
                            ManaSpace.instance.tItem();
                            ManaSpace.instance.boxText.SetActive(true);
                            ManaSpace.instance.textItem.text = "strawberry";
                            ManaSpace.instance.scoreItem();
                            transform.DOKill(gameObject);
                        });
                        if (ManaSpace.instance.isTrue2 && ManaSpace.instance.isTrue1)
                        {
                            ManaSpace.instance.Ending();
                        }
                        TaskUtil.Delay(this, () =>
                        {
                            gameObject.transform.GetComponent<Image>().DOFade(1, 0);
                            transform.localPosition = v;
                            transform.GetComponent<Canvas>().overrideSorting = false;
                            GetComponent<CircleCollider2D>().enabled = true;
                        }, 2.8f);
                    }
                }
                // A meteor hit: ManaSpace stops scrolling, str plays once, and after 3.5 seconds
                // the loop returns to "idle" with the collider on again.
                if (id == 4)
                {
                    ManaSpace.instance.Meteor();
                    skeleton = GetComponent<SkeletonGraphic>();
                    skeleton.AnimationState.SetAnimation(0, str, false);
                    GetComponent<CircleCollider2D>().enabled = false;
                    transform.GetComponent<Canvas>().overrideSorting = true;
                    TaskUtil.Delay(this, () =>
                    {
                        skeleton.AnimationState.SetAnimation(0, "idle", true);
                        transform.GetComponent<Canvas>().overrideSorting = false;
                        GetComponent<CircleCollider2D>().enabled = true;
                    }, 3.5f);
                }
                if (id == 5)
                {
                    // Same flow as id 4 but through Satellite. The collider stays off for 3.5
                    // seconds, longer than the 1.33 second stall ManaSpace applies.
                    ManaSpace.instance.Satellite();
                    skeleton = GetComponent<SkeletonGraphic>();
                    skeleton.AnimationState.SetAnimation(0, str, false);
                    transform.GetComponent<Canvas>().overrideSorting = true;
                    GetComponent<CircleCollider2D>().enabled = false;
                    TaskUtil.Delay(this, () =>
                    {
                        skeleton.AnimationState.SetAnimation(0, "idle", true);
                        transform.GetComponent<Canvas>().overrideSorting = false;
                        GetComponent<CircleCollider2D>().enabled = true;
                    }, 3.5f);
                }
                if (id == 9)
                {
                    // Plays the clip RandomSound picks from the current n, then sets isFirst after
                    // 0.5 seconds. The collider is not disabled here, so every new contact replays
                    // the sound.
                    ManaSpace.instance.RandomSound();
                    Debug.Log("Sound");
                    TaskUtil.Delay(this, () =>
                    {
                        ManaSpace.instance.isFirst = true;
                    }, 0.5f);
                }
            }
        }
        /// <summary>
        /// Wrong-fruit response: it plays the wrong sound, fades the image to 0 over 0.15 seconds
        /// and disables the collider for 2 seconds, then fades back in over 0.1 seconds. Position,
        /// score and the isTrue flags are left untouched.
        /// </summary>
        private void Item()
        {
            SoundControl.instance.PlayAudioWrongAnswer();
            gameObject.transform.GetComponent<Image>().DOFade(0, 0.15f);
            transform.GetComponent<CircleCollider2D>().enabled = false;
            TaskUtil.Delay(this, () =>
            {
                gameObject.transform.GetComponent<Image>().DOFade(1, 0.1f);
                transform.GetComponent<CircleCollider2D>().enabled = true;
            }, 2f);
        }
    }
}
