/*
 * Component that holds a LineRenderer set in the Inspector. It fails validation while that
 * reference is empty, and otherwise defers to the base descriptor's checks.
 */
using TellaDor.Graphics;
using UnityEngine;

namespace TellaDor.Graphics
{
    public class CircuitLineRendererDescriptor : BaseDescriptor
    {

        [SerializeField]
        private LineRenderer _circuitLineRenderer;
        public LineRenderer circuitLineRenderer
        {
            get { return _circuitLineRenderer; }
        }

        public override bool ValidateDescriptor()
        {
            if (ObjectUtil.IsNull(circuitLineRenderer))
            {
                ValidateMsg = "LineRenderer in CircuitLineRendererDescriptor. Please fill";
                return false;
            }

            return base.ValidateDescriptor();
        }

        /// <summary>
        /// Unity calls this in the editor when the component loads or a value changes, so a missing
        /// renderer is reported at once. The object is passed as the log context so that clicking
        /// the message selects it.
        /// </summary>
        void OnValidate()
        {
            if (!ValidateDescriptor())
            { Debug.LogError("LineRenderer descriptor error in: " + gameObject.name + " .Please check.", gameObject); }
        }

    }
}
