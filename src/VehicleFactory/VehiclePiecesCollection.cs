/*
 * Holds the inspector-assigned piece collections for user vehicles, motor vehicles and trailers,
 * and looks one up by its numeric id. Each typed getter delegates to a single generic search over
 * the matching list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehicleFactory;
using static UnityEngine.Mathf;

namespace VehicleFactory
{
    public class VehiclePiecesCollection : MonoBehaviour
    {

        [SerializeField]
        private List<UserVehiclePieceCollection> userVehicles;

        [SerializeField]
        private List<MotorVehiclePieceCollection> motorVehicles;

        [SerializeField]
        private List<TrailerPieceCollection> trailers;


        //////////////////////////////////////////
        /// ////////////////////////////////////

        public List<UserVehiclePieceCollection> UserVehicles { get => userVehicles; set => userVehicles = value; }
        public List<MotorVehiclePieceCollection> MotorVehicles { get => motorVehicles; set => motorVehicles = value; }
        public List<TrailerPieceCollection> Trailers { get => trailers; set => trailers = value; }

        //////////////////////////////////////////
        /// ////////////////////////////////////

        public UserVehiclePieceCollection GetUserVehiclePieceCollection(int id)
        {
            return GetPieceCollectionById(userVehicles, id);
        }

        public MotorVehiclePieceCollection GetMotorVehiclePieceCollection(int id)
        {
            return GetPieceCollectionById(motorVehicles, id);
        }

        public TrailerPieceCollection GetTrailerPieceCollection(int id)
        {
            return GetPieceCollectionById(trailers, id);
        }

        //////////////////////////////////////////
        /// ////////////////////////////////////

        private T GetPieceCollectionById<T>(List<T> pieceCollections, int id) where T : BaseVehiclePieceCollection
        {
            // `First` returns the first match when ids repeat, and throws
            // `InvalidOperationException` when no element has the id. A null list makes it throw
            // `ArgumentNullException`.
            var test = pieceCollections.First(element =>
            {
                return element.id == id;
            });
            return test;
        }

    }
}
