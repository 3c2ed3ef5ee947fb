/*
 * Picks a random pedestrian prefab from a serialized list and creates it through the object
 * creation service. When it loads, the pedestrian is parented at this object's origin and passed
 * to the caller's callback.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using Zenject;

public class JALTALORTrafficPedestrianGraphicsDescriptor : MonoBehaviour
{
    [SerializeField] List<GameObject> _pedestrianMeshes;
    [Inject] 
    IGameObjectCreationService _gameObjectCreationService;
    Action<GameObject> onPedestrianSpawn;

    public IReadOnlyList<GameObject> pedesetrianMeshes
    {
        get { return _pedestrianMeshes.AsReadOnly(); }
    }

    public GameObject SelectRandomMesh(bool onlyMen)
    {
        if(_pedestrianMeshes != null)
        {
            // With onlyMen set, only indices 0 to 4 are drawn, so the list needs at least five
            // entries; otherwise any index up to Count minus one can be chosen.
            return _pedestrianMeshes[UnityEngine.Random.Range(0, onlyMen ? 5 : _pedestrianMeshes.Count)];
        }

        return null;
    }

    public void CreateRandomPedestrian(Action<GameObject> onPedestrianSpawn, bool onlyMen = false)
    {
        GameObject mesh = SelectRandomMesh(onlyMen);
        this.onPedestrianSpawn = onPedestrianSpawn;
        if (mesh != null)
        {
            _gameObjectCreationService.NetCreate(mesh, OnPedestrianLoaded);
        }
    }

    private void OnPedestrianLoaded(GameObject pedestrian)
    {
        if (pedestrian != null)
        {
            pedestrian.transform.parent = gameObject.transform;
            pedestrian.transform.localPosition = Vector3.zero;
            pedestrian.transform.localRotation = Quaternion.identity;
            onPedestrianSpawn.Invoke(pedestrian);
        }
    }
}
