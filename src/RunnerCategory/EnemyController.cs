/*
 * Drives a snail enemy through its Animator and DOTween. StartAttack plays the prepare animation
 * and, after timeDelayAttack, slides the snail left by rangMoveAttack over timeAttack. GetHit
 * plays the death animation and sends the snail off in a jump. The attack and dead flags make each
 * action run once, until ResetStatus clears them and restores the position recorded in Awake.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace RunnerCategory
{
    public class EnemyController : MonoBehaviour
    {
        [SerializeField] Animator myAnimator;

        [SerializeField] bool attack;
        [SerializeField] bool dead;

        [SerializeField] float timeAttack;
        [SerializeField] float rangMoveAttack;
        [SerializeField] float timeDelayAttack;

        [SerializeField] float timeDead;
        [SerializeField] float rangeFlipDead;
        [SerializeField] float jumpPowerFlipDead;

        Vector3 localPos;

        private void Awake()
        {
            myAnimator = GetComponent<Animator>();

            // Captured once, so every reset returns the snail to its placed spot even after tweens
            // have moved it.
            localPos = gameObject.transform.localPosition;
        }
        // Start is called before the first frame update
        void Start()
        {

        }


        public void ResetStatus()
        {
            attack = false;
            dead = false;
            transform.localPosition = localPos;
        }
        public void StartAttack()
        {
            if (!attack)
            {
                attack = true;
                myAnimator.Play("snail attack prepare");
                StartCoroutine(AttackPlayer());
            }
        }
        IEnumerator AttackPlayer()
        {
            yield return new WaitForSeconds(timeDelayAttack);
            // The target is worked out in world space from the x position at the moment the move
            // starts.
            transform.DOMoveX(transform.position.x - rangMoveAttack, timeAttack).SetEase(Ease.Linear);
        }

        public void GetHit()
        {
            if (!dead)
            {
                dead = true;
                myAnimator.Play("snail die");
                // One jump that lands rangeFlipDead to the right and rangeFlipDead lower, peaking
                // at jumpPowerFlipDead and lasting timeDead.
                transform.DOJump(new Vector3(transform.position.x + rangeFlipDead, transform.position.y - rangeFlipDead, 0f), jumpPowerFlipDead, 1, timeDead);
            }
        }
        // Update is called once per frame
        void Update()
        {

        }
    }
}
