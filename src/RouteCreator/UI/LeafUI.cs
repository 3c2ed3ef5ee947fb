using UnityEngine;
using UnityEngine.UI;

namespace RouteCreator.UI
{
    /// <summary>
    /// The clickable mark of a leaf of the route creator, drawn on the route creator's canvas at the leaf's point.
    /// </summary>
    public class LeafUI : MonoBehaviour
    {
        [SerializeField]
        private Image image;

        public Canvas Canvas
        {
            get { return GetComponentInParent<Canvas>(); }
            set { transform.SetParent(value.transform, true); }
        }

        public void SetSprite(Sprite sprite)
        {
            image.sprite = sprite;
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            transform.SetPositionAndRotation(position, rotation);
        }
    }
}
