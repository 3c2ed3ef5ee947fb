// Stand-in for DG.Tweening.DOTween (DOTween): DOTween.To starts a tween of a value between its getter's
// value and an end value; a hidden updater (a MonoBehaviour made on first use) advances every tween with
// the player loop's Time.deltaTime, sets the value and calls OnComplete at the end.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static TweenUpdater updater;

        internal static readonly List<Tween> Running = new List<Tween>();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Start(new ValueTweener<float>(getter, setter, endValue, duration, Mathf.Lerp));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Start(new ValueTweener<Vector3>(getter, setter, endValue, duration, Vector3.Lerp));
        }

        private static Tweener Start(Tweener tween)
        {
            if (updater == null)
            {
                // A new engine (the old updater was destroyed with its scene objects): the old tweens go too.
                Running.Clear();
                var gameObject = new GameObject("[DOTween]");
                gameObject.hideFlags = HideFlags.HideAndDontSave;
                Object.DontDestroyOnLoad(gameObject);
                updater = gameObject.AddComponent<TweenUpdater>();
            }
            Running.Add(tween);
            return tween;
        }

        internal static void Step(float deltaTime)
        {
            foreach (var tween in Running.ToArray())
            {
                if (tween.active)
                {
                    tween.Advance(deltaTime);
                }
            }
            Running.RemoveAll(t => !t.active);
        }
    }

    internal sealed class TweenUpdater : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Step(Time.deltaTime);
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}
