using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.Passengers
{
    /// <summary>
    /// The places of a passenger section (a bus section, a bus stop): which are free, the closest free one to a
    /// point, and the better one (a free seat if there is one, else a free standing place; the closest first).
    /// </summary>
    public class PlaceManager : MonoBehaviour
    {
        private readonly List<Place> places = new List<Place>();

        public IEnumerable<Place> Places
        {
            get { return places; }
        }

        public void Add(Place place)
        {
            if (!places.Contains(place))
            {
                places.Add(place);
            }
        }

        public int CountFreePlaces()
        {
            return places.Count(p => p != null && p.IsFree);
        }

        public Place GetFreePlace()
        {
            var free = FreePlaces().ToList();
            return free.Count == 0 ? null : free[Random.Range(0, free.Count)];
        }

        public Place GetClosestPlace(Vector3 origin)
        {
            return FreePlaces().OrderBy(p => Vector3.Distance(origin, p.Postion)).FirstOrDefault();
        }

        public Place GetBetterPlace(Vector3 origin)
        {
            return FreePlaces().OrderBy(p => p.Pose == Pose.Sit ? 0 : 1)
                .ThenBy(p => Vector3.Distance(origin, p.Postion)).FirstOrDefault();
        }

        private IEnumerable<Place> FreePlaces()
        {
            return places.Where(p => p != null && p.IsFree);
        }

        private void OnDestroy()
        {
            places.Clear();
        }
    }
}
