/*
 * Shows the customer character and switches its Spine animation between idle, sad and happy loops.
 * Start instantiates one prefab from _ListCharacter and caches its SkeletonAnimation. The prefab
 * is chosen by BuyToysGame.Instance._characterID, or at random when that ID is out of range. SAD
 * and HAPPY start a timer in Update that returns the character to IDLE after animPlayTimer
 * seconds.
 */
using Spine;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;

namespace buyToy
{
    public class Custumer : MonoBehaviour
    {
        [SerializeField]
        private List<GameObject> _ListCharacter;

        /// <summary>
        /// Does nothing until a skeleton is cached, so calls made before Start are dropped.
        /// Repeating the current state is ignored and does not restart the timer.
        /// </summary>
        public void setState(State newState) 
        {
            if (_skeletonAnimation == null || newState == state)
                return;

            state = newState;

            switch (state)
            {
                case State.IDLE:
                    if (m_currentAnimation != "buytoy_idle")
                    {
                        m_currentAnimation = "buytoy_idle";
                        _skeletonAnimation.state.SetAnimation(0, m_currentAnimation, true);
                        m_isPlaying = false;
                    }
                    break;
                case State.SAD:
                    if (m_currentAnimation != "buytoy_sad")
                    {
                        m_currentAnimation = "buytoy_sad";
                        _skeletonAnimation.state.SetAnimation(0, m_currentAnimation, true);
                        m_isPlaying = true;
                    }
                    break;
                case State.HAPPY:
                    if (m_currentAnimation != "buytoy_happy")
                    {
                        m_currentAnimation = "buytoy_happy";
                        _skeletonAnimation.state.SetAnimation(0, m_currentAnimation, true);
                        m_isPlaying = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Counts up only while m_isPlaying is set and is reset to 0 when the character falls back
        /// to IDLE.
        /// </summary>
        private float m_playTime;
        private bool m_isPlaying;

        private void InitCharacter()
        {
            // With 3 prefabs, ID 2 picks the third one, while -1 or 3 falls through to a random
            // pick.
            if (BuyToysGame.Instance._characterID >= 0 && BuyToysGame.Instance._characterID < _ListCharacter.Count)
            {
                _character = _ListCharacter[BuyToysGame.Instance._characterID];                
            }
            else
            {
                var randomIndex = Random.Range(0, _ListCharacter.Count);
                _character = _ListCharacter[randomIndex];
            }

            Instantiate(_character, transform);

            if (_skeletonAnimation == null)
            {
                _skeletonAnimation = GetComponentInChildren<SkeletonAnimation>();

                // Replaces a Spine/Skeleton shader on the shared material with Sprites/Default;
                // any other shader is looked up again by its own name and reassigned.
                if (_skeletonAnimation.TryGetComponent<Renderer>(out Renderer renderer))
                {
                    if (renderer.sharedMaterial.shader.name.Equals("Spine/Skeleton"))
                    {
                        renderer.sharedMaterial.shader = Shader.Find("Sprites/Default");
                    }
                    else
                    {
                        renderer.sharedMaterial.shader = Shader.Find(renderer.sharedMaterial.shader.name);
                    }
                }
            }
        }

        public enum State 
        {
            IDLE, SAD, HAPPY
        };
        public State state { get; private set; }
       
        [SerializeField]
        private string m_currentAnimation = "buytoy_idle";

        void Start()
        {
            InitCharacter();
        }

        public float animPlayTimer = 2.0f;
        
        // Update is called once per frame
        void Update()
        {
            if (m_isPlaying)
            {
                m_playTime += Time.deltaTime;
            }

            // With the default 2 s, a HAPPY set at time 0 goes back to idle on the first frame
            // after 2 s have built up.
            if (m_playTime >= animPlayTimer)
            {
                this.setState(State.IDLE);
                m_playTime = 0f;
            }
        }

        private GameObject _character;

        private SkeletonAnimation _skeletonAnimation;
    }
}
