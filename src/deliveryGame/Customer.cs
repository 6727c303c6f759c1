/*
 * Drives a Spine-animated customer. Awake reloads the material's shader by name and swaps a
 * Spine/Skeleton shader for Sprites/Default. SetAnimationName stores the idle and happy clip
 * names. PlayReceivedProductAnimationAsync plays the happy clip once, waits for its length, then
 * loops the idle clip. SetAnimationName must run before the async method, because that method
 * looks up the happy clip by the stored name.
 */
using System.Threading.Tasks;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace deliveryGame
{
    public class Customer : MonoBehaviour
    {
        #region Private Attributes

        private SkeletonAnimation m_skeletonAnimation;
        private string m_idleAnimationName;
        private string m_happyAnimationName;

        #endregion


        #region MonoBehaviour Functions

        private void Awake()
        {
            m_skeletonAnimation = GetComponent<SkeletonAnimation>();

            MeshRenderer MR = GetComponent<MeshRenderer>();
            // Looks the shader up again by its own name; when Find returns null, the existing
            // shader is kept.
            Shader shader = Shader.Find(MR.sharedMaterial.shader.name);
            if (shader != null)
            {
                MR.sharedMaterial.shader = shader;
            }
            // This check runs after the reassignment, so it tests the shader that was just looked
            // up.
            if (shader != null && shader.name.Equals("Spine/Skeleton"))
            {
                MR.sharedMaterial.shader = Shader.Find("Sprites/Default");
            }
        }

        #endregion


        #region Public Functions

        // Npc Playing happy animation after receiving product from player
        public async Task PlayReceivedProductAnimationAsync()
        {
            m_skeletonAnimation.state.SetAnimation(0, m_happyAnimationName, false);
            // Converts the clip duration from seconds to milliseconds, e.g. 1.25 s waits 1250 ms,
            // before switching back to the looping idle clip.
            await Cysharp.Threading.Tasks.UniTask.Delay((int)(m_skeletonAnimation.skeleton.data.FindAnimation(m_happyAnimationName).duration * 1000));
            m_skeletonAnimation.state.SetAnimation(0, m_idleAnimationName, true);
        }

        public void SetAnimationName(string idleAnimName, string happyAnimName)
        {
            m_idleAnimationName = idleAnimName;
            m_happyAnimationName = happyAnimName;
        }

        #endregion
    }
}
