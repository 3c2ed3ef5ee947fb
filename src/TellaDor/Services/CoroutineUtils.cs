using MovementEffects;

namespace TellaDor.Services
{
    /// <summary>
    /// What a MEC coroutine (IEnumerator&lt;float&gt;) yields to wait.
    /// </summary>
    public static class CoroutineUtils
    {
        public static float WaitForSeconds(float seconds)
        {
            return Timing.WaitForSeconds(seconds);
        }

        /// <summary>
        /// Resumes the coroutine in the next update.
        /// </summary>
        public static float WaitForTheNextFrame()
        {
            return 0f;
        }
    }
}
