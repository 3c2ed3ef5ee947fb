/*
 * Holds the trailer descriptor and whether the vehicle is a bus, and shows or hides the
 * fifth-wheel locked and unlocked images for HCOM_Trailer. Images are toggled by setting their
 * colour alpha to 1 or 0, so their GameObjects stay active; the lock methods skip null images.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class TrailerHandler
    {
        private HDES_TP_Trailer _descriptor;

        public bool IsBus { get; }

        public TrailerHandler(HDES_TP_Trailer descriptor, VehicleDatabase.UserVehicleHelper userVehicleHelper)
        {
            _descriptor = descriptor;
            IsBus = userVehicleHelper.IsBus();
        }

        public void DeactivateLockSubject()
        {
            if (ObjectUtil.IsNotNull(_descriptor.LockedSubject)) SetActive(_descriptor.LockedSubject, false);
            if (ObjectUtil.IsNotNull(_descriptor.UnlockedSubject)) SetActive(_descriptor.UnlockedSubject, false);
        }

        /// <summary>
        /// Exactly one of the two images becomes visible: locked when true, unlocked when false.
        /// </summary>
        public void DrawLockSubject(bool lockedFifthWheel)
        {
            if (lockedFifthWheel)
            {
                if (ObjectUtil.IsNotNull(_descriptor.LockedSubject)) SetActive(_descriptor.LockedSubject, true);
                if (ObjectUtil.IsNotNull(_descriptor.UnlockedSubject)) SetActive(_descriptor.UnlockedSubject, false);
            }
            else
            {
                if (ObjectUtil.IsNotNull(_descriptor.LockedSubject))
                    SetActive(_descriptor.LockedSubject, false);
                if (ObjectUtil.IsNotNull(_descriptor.UnlockedSubject))
                    SetActive(_descriptor.UnlockedSubject, true);
            }
        }

        /// <summary>
        /// Changes only alpha and keeps the RGB colour; for example, false sets alpha to 0.
        /// </summary>
        public void SetActive(Image sprite, bool set)
        {
            var color = sprite.color;
            color.a = set ? 1f : 0f;
            sprite.color = color;
        }
    }
}
