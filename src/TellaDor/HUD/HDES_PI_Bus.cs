/*
 * Holds the bus panel's request buttons. There are stop and upload requests, each split between
 * common and handicapped passengers, plus a single release request button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_Bus : AbstractHComponentDescriptor
    {
        /// <summary>
        /// Stop request
        /// </summary>
        public Selectable StopRequestedForCommonSelectable;
        public Selectable StopRequestedForHandicappedSelectable;

        /// <summary>
        /// Upload requested
        /// </summary>
        public Selectable UploadRequestedForCommonSelectable;
        public Selectable UploadRequestedForHandicappedSelectable;

        /// <summary>
        /// Release requested
        /// </summary>
        public Selectable ReleaseRequestsSelectable;
    }
}
