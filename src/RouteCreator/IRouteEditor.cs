/*
 * Route editor contract with a name, a VehicleType int array, loop type, speed, amount, Frecuency
 * and a collision flag, plus Edit and Delete operations.
 */
using UnityEngine;
namespace RouteCreator
{
    public interface IRouteEditor 
    {
        string Name { get; set; }

        int[] VehicleType { get; set; }

        int LoopType { get; set; }

        float Speed { get; set; }

        int Amount { get; set; }

        float Frecuency { get; set; }

        bool Collisionable { get; set; }

        void Edit();

        void Delete();
    }
}
