using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using VehicleDynamics;

/// <summary>
/// Raises pallet and blocking events from fork collisions. Pallet entry is checked on the hit
/// collider itself, exit on it or its parents.
/// </summary>
public class ForkPalletController : MonoBehaviour
{
    [Inject]
    private IVehicleService vehicleService;

    public event Action<GameObject> OnPalletIn;
    public event Action OnPalletOut;
    public event Action<GameObject, Vector3> OnStopMovement;
    public event Action OnDamagedLoad;

    //Control de los palets del controlador de las horquillas del vehiculo. Cuando colisiona en un collider de un palet almacena un palletController
    PalletController currentPalletController;
    List<GameObject> colliderList = new List<GameObject>(); //Lista de colliders con la que ha chocado el vehiculo

    //Cuando salimos del planet
    private void OnCollisionExit(Collision collision)
    {
        //Si esta dentro de la lista respectiva, cerramos la entrada de palet y eliminamos de la lista
        PalletController currentPalletLocal = collision.gameObject.GetComponentInParent<PalletController>();

        if (currentPalletLocal != null) // Es palet
        {
            //accion salida palet
            OnPalletOut?.Invoke();

            // Only the current pallet's exit handler is removed here. Its hit handler stays until
            // it fires or the pallet is entered again.
            if (currentPalletLocal == currentPalletController)
            {
                currentPalletController.OnPalletNoHitOnGroundOrFurniture -= HandleOnPalletNoHitOnGroundOrFurniture;
            }
        }
        else if (colliderList.Contains(collision.gameObject)) // Es collider colision
        {
            //Si sale de la colision eliminamos el bloqueo
            OnStopMovement?.Invoke(collision.gameObject, Vector3.zero);
            // Objects leave the blocking list only here, when their collision exits.
            colliderList.Remove(collision.gameObject);
        }
    }

    //Cuando entramos en el planet
    private void OnCollisionEnter(Collision collision)
    {
        Debug.Log($"Colision {collision.gameObject.name}");
        Vector3 V3CollisionNromal = Vector3.zero;
        PalletController enteredPalletController = collision.collider.GetComponent<PalletController>();

        if (enteredPalletController != null) // Es palet
        {
            currentPalletController = enteredPalletController;
            //accion entrada palet
            OnPalletIn?.Invoke(currentPalletController.gameObject);

            // Removing before adding keeps a single handler of each kind when the same pallet is
            // entered again.
            currentPalletController.OnPalletHitOnGroundOrFurniture -= HandleOnPalletHitOnGroundOrFurniture;
            currentPalletController.OnPalletNoHitOnGroundOrFurniture -= HandleOnPalletNoHitOnGroundOrFurniture;
            currentPalletController.OnPalletHitOnGroundOrFurniture += HandleOnPalletHitOnGroundOrFurniture;
            currentPalletController.OnPalletNoHitOnGroundOrFurniture += HandleOnPalletNoHitOnGroundOrFurniture;
        }
        else
        {
            if (CheckMultiTagGO(collision, ref V3CollisionNromal))
            {
                OnDamagedLoad?.Invoke();
            }
        }
    }

    void HandleOnPalletNoHitOnGroundOrFurniture(Collision collision)
    {
        OnStopMovement?.Invoke(collision.gameObject, Vector3.zero);
    }

    void HandleOnPalletHitOnGroundOrFurniture(Collision collision)
    {
        if (ObjectUtil.IsNotNull(currentPalletController) && ObjectUtil.IsNotNull(currentPalletController.OnPalletHitOnGroundOrFurniture))
        {
            // The handler removes itself, so a pallet reports damage once per entry. Entering it
            // again subscribes it again.
            currentPalletController.OnPalletHitOnGroundOrFurniture -= HandleOnPalletHitOnGroundOrFurniture;
        }
        OnDamagedLoad?.Invoke();
    }

    /// <summary>
    /// Waits two physics steps so the vehicle settles at its new position before blocking. It reads
    /// contact 0, so the collision needs at least one contact.
    /// </summary>
    IEnumerator DelayedStopMovement(Collision collision)
    {        
        yield return new WaitForFixedUpdate(); //Esperamos medio ciclo o ciclo para que el vehiculo se sitúe en la nueva posición y no lo bloquee
        yield return new WaitForFixedUpdate();

        OnStopMovement?.Invoke(collision.gameObject, collision.contacts[0].normal);
    }

    /// <summary>
    /// True only when the object or its parent has a Furniture, Ground, Box or Can tag and the
    /// parent carries a MultiTag. Stores the first contact normal.
    /// </summary>
    bool CheckMultiTagGO(Collision collision, ref Vector3 collisionNormal)
    {
        bool isHit = false;
        bool isFurnitureGO = false;
        MultiTag multiTag = collision.gameObject.GetComponent<MultiTag>();
        Transform parent = collision.transform.parent;

        //En el caso de que no encuentre el multitag porque el object al que hemos colisionado es hijo
        if (multiTag == null && parent != null)
        {
            multiTag = parent.GetComponent<MultiTag>();
        }

        if (parent != null && parent.GetComponent<MultiTag>() != null)
        {
            isFurnitureGO = true;
        }
        
        if (multiTag != null)
        {
            if (MultiTagUtils.HasTag(multiTag.gameObject, Tags.Furniture) 
                || MultiTagUtils.HasTag(multiTag.gameObject, Tags.Ground)
                || MultiTagUtils.HasTag(multiTag.gameObject, Tags.Box)
                || MultiTagUtils.HasTag(multiTag.gameObject, Tags.Can))
            {
                // The loop ends after the first contact, so one call adds the object at most once
                // and the normal comes from contact 0.
                for (int i = 0; i < collision.contacts.Length && !isHit; i++)
                {
                    ContactPoint contact = collision.contacts[i];
                    float distance = contact.separation;
                    collisionNormal = contact.normal.normalized;
                    isHit = true;                

                    colliderList.Add(collision.gameObject);
                } 
            }
        }
        // The object has already been listed even when this returns false because its parent has
        // no MultiTag.
        return isHit && isFurnitureGO;
    }
}
