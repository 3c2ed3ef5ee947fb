/*
 * Base component for the infraction detectors. It holds the inspector-set id and category, counts
 * how often the infraction has fired, and notifies subscribers.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.Infraction
{
    public abstract class InfractionMonobehaviour : MonoBehaviour, IInfraction
    {
        public event Action<IInfraction> OnInfraction;
        
        [SerializeField] protected InfractionId id;
        [SerializeField] protected Category category;
        /// <summary>
        /// Subclasses set this once their per-vehicle setup is done, and most of them use it to
        /// skip Update and to guard unsubscribing in Dispose.
        /// </summary>
        protected bool _initialized;
        private int count;

        public InfractionId infractionId => id;
        public Category Category => category;
        public virtual int EventCount => count;


        public abstract bool IsInfringing();

        public abstract void Init();

        protected virtual void FireInfractionEvent()
        {
            // The count rises before notification, so it grows even when nobody is subscribed.
            count++;

            if (ObjectUtil.IsNotNull(OnInfraction))
                OnInfraction.Invoke(this);

        }

        public virtual void Dispose()
        {
            // Destroys this component, not the GameObject it sits on.
            Destroy(this);
        }
    }
}
