/*
 * Models solid cargo whose mass and position inside a box around middle change smoothly over two
 * seconds. Fill-level, load and position setters all pass through ChangeSettingsSmoothy, which
 * stores the three axis positions, computes the target local position and starts two linear
 * DOTween tweens, one for position and one for mass. When the mass tween completes, IsLoadChanging
 * clears and the load-changed event fires. Subclasses supply SetMass, which the mass tween calls
 * on every step.
 */
using DG.Tweening;
using UnityEngine;

namespace VehicleDynamics {
    public abstract class BaseSolidCargo : Cargo {
        [SerializeField, Header("Mass Settings")]
        protected float payload;

        /// <summary>
        /// Current mass, driven by the mass tween through SetMass; fill level is this divided by
        /// payload.
        /// </summary>
        public float mass;

        /// <summary>
        /// Per-axis offsets from middle: y applies when the position is Superior, nothing when it
        /// is Medium, and x for any other position.
        /// </summary>
        [SerializeField] protected Vector2 length;
        [SerializeField] protected Vector2 width;
        [SerializeField] protected Vector2 height;

        Tween moveCargoTween;
        Tween changeMassTween;
        public override float Payload => payload;
        public override float SetPayload { set => payload = value; }

        public override void ApplySettings(Settings settings) {
            payload = settings.payload;
            middle = settings.middle;
            width = settings.width;
            height = settings.height;
            length = settings.length;
            // Moves the cargo at once, without a tween, and leaves mass unchanged.
            SetLocalPosition(GetNewLocalPosition());
        }

        public override float GetFillLevel() {
            // A payload of zero gives infinity, or NaN when mass is also zero.
            return mass / payload;
        }

        public override void SetFillLevel(float newFillLevel) {
            SetLoad(newFillLevel, LateralPosition, VerticalPosition, LongitudinalPosition);
        }

        public override void SetLoad(float fillLevel, LoadPosition lateral, LoadPosition vertical,
            LoadPosition longitudinal) {
            // The fill level is a fraction of payload; for example, 0.5 with a payload of 1000
            // targets a mass of 500.
            var newMass = fillLevel * payload;
            ChangeSettingsSmoothy(newMass, lateral, vertical, longitudinal);
        }

        public override void EmptySuddenly() {
            // The mass tween is killed so it cannot overwrite the zero mass; a killed tween never
            // runs OnCompleteChangingLoad, so the flag is cleared here instead, and no
            // load-changed event fires. Any position tween keeps running.
            if (changeMassTween != null && changeMassTween.IsActive()) {
                changeMassTween.Kill();
                IsLoadChanging = false;
            }
            SetMass(0);
        }
        
        public override void SetLateralPosition(LoadPosition newPos) {
            // Passes Mass as the target so that only the position changes.
            ChangeSettingsSmoothy(this.Mass, newPos, VerticalPosition, LongitudinalPosition);
        }

        public override void SetVerticalPosition(LoadPosition newPos) {
            ChangeSettingsSmoothy(this.Mass, LateralPosition, newPos, LongitudinalPosition);
        }

        public override void SetLongitudinalPosition(LoadPosition newPos) {
            ChangeSettingsSmoothy(this.Mass, LateralPosition, VerticalPosition, newPos);
        }

        protected void ChangeSettingsSmoothy(float newMass, LoadPosition lateral, LoadPosition vertical,
            LoadPosition longitudinal) {
            IsLoadChanging = true;
            LateralPosition = lateral;
            VerticalPosition = vertical;
            LongitudinalPosition = longitudinal;

            var newLocalPos = GetNewLocalPosition();
            DoTween(newMass, newLocalPos);
        }

        private void DoTween(float newMass, Vector3 newLocalPos) {
            // Any running tweens are killed so a new change replaces one in flight; the killed
            // mass tween fires no completion, so only the latest change clears IsLoadChanging.
            if (moveCargoTween != null) {
                this.moveCargoTween.Kill();
            }

            if (changeMassTween != null) {
                this.changeMassTween.Kill();
            }
            // Both tweens start from the current values and last two seconds.
            moveCargoTween = DOTween.To(()=> LocalPosition, SetLocalPosition, newLocalPos, 2).SetEase(Ease.Linear);
            changeMassTween = DOTween.To(()=> mass, SetMass, newMass, 2).SetEase(Ease.Linear).OnComplete(OnCompleteChangingLoad);
        }

        public abstract void SetMass(float m);

        protected Vector3 GetNewLocalPosition() {
            // For example, with middle at zero, width (-0.5, 0.5) and a Superior lateral position,
            // x becomes 0.5.
            var newLocalPos = middle;
            newLocalPos.x += GetDelta(LateralPosition, width);
            newLocalPos.y += GetDelta(VerticalPosition, height);
            newLocalPos.z += GetDelta(LongitudinalPosition, length);
            return newLocalPos;
        }

        protected float GetDelta(LoadPosition pos, Vector2 delta) {
            if (pos == LoadPosition.Medium) return 0;
            if (pos == LoadPosition.Superior) return delta.y;
            return delta.x;
        }

        protected void OnCompleteChangingLoad() {
            IsLoadChanging = false;
            FireOnLoadChanged();
        }

        /// <summary>
        /// Defaults give a full load (mass equals payload of 1000) centered at the origin, with
        /// unit offsets on every axis.
        /// </summary>
        protected BaseSolidCargo() {
            payload = 1000;
            mass = 1000;
            middle = Vector3.zero;
            length = Vector2.one;
            width = Vector2.one;
            height = Vector2.one;
        }

    }
}
