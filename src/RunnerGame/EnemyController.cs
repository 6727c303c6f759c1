/*
 * Drives a snail enemy that PlayerController triggers. StartAttack plays the prepare animation
 * and, after timeDelayAttack, tweens the snail leftward. GetHit plays the death animation and
 * flips the snail away in a DOTween jump. The attack and dead flags let each action run only once
 * until ResetStatus clears them and restores the local position captured in Awake;
 * GroundObjControler calls ResetStatus when the container is reused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace RunnerGame
{
    public class EnemyController : MonoBehaviour
    {
        [SerializeField] Animator myAnimator;

        [SerializeField] bool attack, dead;

        [SerializeField] float timeAttack, rangMoveAttack, timeDelayAttack;
        [SerializeField] float timeDead,rangeFlipDead,jumpPowerFlipDead;

        Vector3 localPos;
        private void Awake()
        {
            myAnimator = GetComponent<Animator>();
            localPos = gameObject.transform.localPosition;
        }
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
            transform.DOMoveX(transform.position.x - rangMoveAttack, timeAttack).SetEase(Ease.Linear);
        }

       public void GetHit()
        {
            if (!dead)
            {
                dead = true;
                myAnimator.Play("snail die");
                // The two-argument Vector3 sets z to 0. The target lies rangeFlipDead to the right
                // of and below the current position.
                transform.DOJump(new Vector3(transform.position.x + rangeFlipDead, transform.position.y - rangeFlipDead), jumpPowerFlipDead, 1, timeDead);
            }
        }
        void Update()
        {
           
        }
    }
}
