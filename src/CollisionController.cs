using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Routes an AGX contact pair to a handler by the tag found for each body's uuid, and logs it.
/// Lines starting "C" carry the velocity and lines starting "X" do not.
/// </summary>
public class CollisionController : MonoBehaviour
{
    /// <summary>
    /// Maps a uuid string, as produced by Uuid.Native.str(), to one tag. FindAGXObjects clears and
    /// refills it, so the keys change whenever that runs.
    /// </summary>
    public Dictionary<string, string> uuidTagDictionary = new Dictionary<string, string>();
    /// <summary>
    /// Hold the last pair checked. The handlers read tagObjectA for the log text, so both must be
    /// set before dispatch.
    /// </summary>
    private string tagObjectA, tagObjectB;
    private double _velocity;
    private const string vehicle = "Vehicle_AGX";
    private const string fork = "Fork_AGX";
    private const string pallet = "Pallet_AGX";
    private const string wall = "Wall_AGX";
    private const string ground = "Ground_AGX";
    private const string shelving = "Shelving_AGX";
    private const string load = "Load_AGX";
    private const string forniture = "Furniture_AGX";
    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// The handler is picked by A's tag, so pair order matters: pallet then load logs with
    /// velocity, but load then pallet logs without it. A tag not listed below is ignored.
    /// </summary>
    public void CheckCollisionObjects(string uuidObjectA, string uuidObjectB, double velocity)
    {
        // If either uuid is missing, the body is untagged or unregistered and the call does
        // nothing instead of throwing from the indexer. A null uuid still throws from ContainsKey.
        if (uuidTagDictionary.ContainsKey(uuidObjectA) && uuidTagDictionary.ContainsKey(uuidObjectB))
        {
            tagObjectA = uuidTagDictionary[uuidObjectA];
            tagObjectB = uuidTagDictionary[uuidObjectB];
            // Kept in a field because the handlers take only B's tag.
            _velocity = velocity;
            // Exact, case-sensitive match against the tag string values.
            switch (tagObjectA)
            {
                case vehicle:
                    VehicleCollisions(tagObjectB);
                    break;
                case fork:
                    ForkCollisions(tagObjectB);
                    break;
                case pallet:
                    PalletCollisions(tagObjectB);
                    break;
                case load:
                    LoadCollisions(tagObjectB);
                    break;
                case wall:
                    WallCollisions(tagObjectB);
                    break;
                case forniture:
                    FornitureCollisions(tagObjectB);
                    break;
                case shelving:
                    ShelvingCollisions(tagObjectB);
                    break;
                case ground:
                    GroundCollisions(tagObjectB);
                    break;
            }
        }
    }

    public void CheckSensorObjects()
    {

    }

    // Monitorear las colisiones en donde uno de los actores sea el vehiculo AGX
    private void VehicleCollisions(string objectContact)
    {
        // There is no case for fork, ground or another vehicle, so those contacts are not logged.
        switch (objectContact)
        {
            case pallet:
                Debug.Log("X -> " + tagObjectA + "Impact with " + objectContact);
                break;
            case load:
                Debug.Log("X -> " + tagObjectA + "Impact with " + objectContact);
                break;
            case wall:
                Debug.Log("X -> " + tagObjectA + "Impact with " + objectContact);
                break;
            case forniture:
                Debug.Log("X -> " + tagObjectA + "Impact with " + objectContact);
                break;
            case shelving:
                Debug.Log("X -> " + tagObjectA + "Impact with " + objectContact);
                break;
        }
    }

    // Monitorear las colisiones en donde uno de los actores sea las horquillas AGX
    private void ForkCollisions(string objectContact)
    {
        // Only fork against pallet reports the velocity.
        switch (objectContact)
        {
            case pallet:
                Debug.Log("C -> " + tagObjectA + " Impact with " + objectContact + " At Velocity " + _velocity);
                break;
            case load:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
            case wall:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
            case forniture:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
            case shelving:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
        }
    }

    // Monitorear las colisiones en donde uno de los actores sea las estibas AGX
    private void PalletCollisions(string objectContact)
    {
        // Pallet against fork, load, shelving or ground logs with velocity. The other listed tags
        // log without it.
        switch (objectContact)
        {
            case vehicle:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
            case fork:
                Debug.Log("C -> " + tagObjectA + " Impact with " + objectContact + " At Velocity " + _velocity);
                break;
            case load:
                Debug.Log("C -> " + tagObjectA + " Impact with " + objectContact + " At Velocity " + _velocity);
                break;
            case wall:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
            case forniture:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
            case shelving:
                Debug.Log("C -> " + tagObjectA + " Impact with " + objectContact + " At Velocity " + _velocity);
                break;
            case ground:
                Debug.Log("C -> " + tagObjectA + " Impact with " + objectContact + " At Velocity " + _velocity);
                break;
        }
    }

    // Monitorear las colisiones en donde uno de los actores sea la caja AGX
    private void LoadCollisions(string objectContact)
    {
        // Every tag, including another load, is logged, always without velocity.
        switch (objectContact)
        {
            case vehicle:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
            case fork:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
            case pallet:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
            case load:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
            case wall:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
            case forniture:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
            case shelving:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
            case ground:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
        }
    }

    // Monitorear las colisiones en donde uno de los actores sea el tag de los muros
    private void WallCollisions(string objectContact)
    {
        // Wall against ground, shelving, Furniture_AGX or another wall is not logged.
        switch (objectContact)
        {
            case vehicle:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
            case fork:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
            case pallet:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
            case load:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
        }
    }

    // Monitorear las colisiones en donde uno de los actores sea el tag de los muebles
    private void FornitureCollisions(string objectContact)
    {
        // Furniture_AGX against wall or against another Furniture_AGX is not logged.
        switch (objectContact)
        {
            case vehicle:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
            case fork:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
            case pallet:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
            case load:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
            case shelving:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
            case ground:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
        }
    }

    // Monitorear las colisiones en donde uno de los actores sea un tag de estante
    private void ShelvingCollisions(string objectContact)
    {
        // Only shelving against pallet reports the velocity. Load is not listed, so shelving
        // against load is silent.
        switch (objectContact)
        {
            case vehicle:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
            case fork:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
            case pallet:
                Debug.Log("C -> " + tagObjectA + " Impact with " + objectContact + " At Velocity " + _velocity);
                break;
            case wall:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
            case forniture:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
            case shelving:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
            case ground:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
        }
    }

    // Monitorear las colisiones en donde uno de los actores sea el tag de el suelo
    private void GroundCollisions(string objectContact)
    {
        // Ground reacts only to pallet and load. Vehicle, fork and every other tag fall to the
        // empty default.
        switch (objectContact)
        {
            case pallet:
                Debug.Log("C -> " + tagObjectA + " Impact with " + objectContact + " At Velocity " + _velocity);
                break;
            case load:
                Debug.Log("X -> " + tagObjectA + " Impact with " + objectContact);
                break;
            default:
                break;
        }
    }
}
