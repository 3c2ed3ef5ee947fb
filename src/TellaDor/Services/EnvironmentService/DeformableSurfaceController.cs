using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// The deformable snow surfaces as the snowplow works them: the surface under the snowplow (cast down from the
    /// snowplow's surface cast position) gets its deformation enabled and counts as modified from then on; the
    /// offset map of the surfaces is flattened to a snow thickness (0 to 1 of the surface's maximum offset); and the
    /// snow a point has sunk into is read from the surface under it.
    /// </summary>
    public class DeformableSurfaceController
    {
        private const float CastHeight = 10f;

        private readonly ICoroutineService coroutineService;
        private readonly Transform surfaceCastPosition;
        private readonly int groundLayerMask;
        private IEnumerator<float> followSnowPlow;

        /// <summary>
        /// Surfaces that the snowplow has been on since their offset map was last flattened.
        /// </summary>
        public List<DeformableSurface> ModifiedCurrentSurfaces { get; } = new List<DeformableSurface>();

        public DeformableSurfaceController(ICoroutineService coroutineService, Transform surfaceCastPosition)
        {
            this.coroutineService = coroutineService;
            this.surfaceCastPosition = surfaceCastPosition;
            groundLayerMask = LayerMask.GetMask("P_Ground", "P_GroundTerrain");
        }

        /// <summary>
        /// Starts following the snowplow: each frame the surface under it is enabled for deformation.
        /// </summary>
        public void InitEnabledDeformableSurfaces()
        {
            followSnowPlow = coroutineService.StartCoroutine(this, FollowSnowPlow());
        }

        private IEnumerator<float> FollowSnowPlow()
        {
            while (true)
            {
                DeformableSurface surface = GetSurfaceUnder(surfaceCastPosition.position);
                if (ObjectUtil.IsNotNull(surface) && !ModifiedCurrentSurfaces.Contains(surface))
                {
                    surface.DeformEnabled = true;
                    ModifiedCurrentSurfaces.Add(surface);
                }
                yield return 0f;
            }
        }

        /// <summary>
        /// Flattens the offset map of the surfaces to the thickness, one surface a frame.
        /// </summary>
        public IEnumerator<float> FlattenOffsetMap(float thickness, List<DeformableSurface> surfaces)
        {
            foreach (DeformableSurface surface in surfaces.ToArray())
            {
                if (ObjectUtil.IsNotNull(surface))
                {
                    Flatten(thickness, surface);
                }
                yield return 0f;
            }
        }

        public IEnumerator<float> FlattenOffsetMap(float thickness, DeformableSurface surface)
        {
            Flatten(thickness, surface);
            yield break;
        }

        /// <summary>
        /// How far (0 to 1 of the surface's maximum offset) the point has sunk into the surface under it.
        /// </summary>
        public float GetCollisionOffset(Vector3 point)
        {
            DeformableSurface surface = GetSurfaceUnder(point);
            if (ObjectUtil.IsNull(surface))
            {
                return 0f;
            }
            return surface.GetCollisionOffset(point) / surface.Data.MaxOffsetValue;
        }

        public void RemoveSurfaceInList(DeformableSurface surface)
        {
            ModifiedCurrentSurfaces.Remove(surface);
        }

        public void Release()
        {
            if (followSnowPlow != null)
            {
                coroutineService.StopCoroutine(this, followSnowPlow);
                followSnowPlow = null;
            }
            ModifiedCurrentSurfaces.Clear();
        }

        private static void Flatten(float thickness, DeformableSurface surface)
        {
            Texture2D offsetMap = surface.OffsetMap;
            Color[] offsets = new Color[offsetMap.width * offsetMap.height];
            Color offset = new Color(thickness, thickness, thickness, 1f);
            for (int i = 0; i < offsets.Length; i++)
            {
                offsets[i] = offset;
            }
            offsetMap.SetPixels(offsets);
            offsetMap.Apply();
        }

        private DeformableSurface GetSurfaceUnder(Vector3 point)
        {
            RaycastHit hit;
            if (!Physics.Raycast(point + Vector3.up * CastHeight, Vector3.down, out hit, CastHeight * 2f, groundLayerMask))
            {
                return null;
            }
            return hit.collider.GetComponentInParent<DeformableSurface>();
        }
    }
}
