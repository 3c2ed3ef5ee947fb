using System;
using UnityEngine;

/// <summary>
/// Plays an animator state at a normalized time that follows its target smoothly: the time moves towards the target
/// at most a whole animation (0 to 1) every <see cref="_duration"/> seconds.
/// </summary>
[Serializable]
public class AnimationTween {

    [Tooltip("Segundos que tarda la animacion en recorrerse entera (de 0 a 1).")]
    [SerializeField] float _duration = 1f;

    Animator _animator;
    string _stateName;
    float _tweenTime;

    public float TweenTime {
        get { return _tweenTime; }
    }

    public void Setup(Animator animator, string stateName) {
        _animator = animator;
        _stateName = stateName;
    }

    public void PlayAnimationTween(float normalizedTime) {
        _tweenTime = Mathf.MoveTowards(_tweenTime, Mathf.Clamp01(normalizedTime), Time.deltaTime / _duration);
        _animator.Play(_stateName, 0, _tweenTime);
    }
}
