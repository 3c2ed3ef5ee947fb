using UnityEngine;

namespace TellaDor.Services.Replay
{
    public static class AnimatorUtils
    {
        /// <summary>
        /// Keeps the animator from logging warnings (about parameters or states that the recorders and players ask for and its
        /// controller does not have).
        /// </summary>
        public static void InitAnimatorWithoutWarnings(Animator animator)
        {
            if (ObjectUtil.IsNull(animator))
                return;

            animator.logWarnings = false;
        }
    }
}
