/*
 * Holds an optional animator reference for a free-route entity. Validation flags a prefab that has
 * an Animator in its hierarchy but no reference assigned.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class FreeRouteEntityAnimationDescriptor : BaseDescriptor
{
    [Tooltip("Needs to be attahed only in the case of the free route entity having an animator component. Usually pedestrian type. If the entity does not have an animator, should be empty")]
    [SerializeField]
    public Animator _animator;


    public override bool ValidateDescriptor()
    {
        // GetComponentInChildren also searches this object. Example: an empty field with an
        // Animator on a child fails, while an entity with no Animator passes on to the base
        // validation.
        if(ObjectUtil.IsNull(_animator) && ObjectUtil.IsNotNull(gameObject.GetComponentInChildren<Animator>()))
        {
            ValidateMsg = "The prefab has got an animator and it is no attached. Please fill";
            return false;
        }
        return base.ValidateDescriptor();
    }
    
    private void OnValidate()
    {
        if(!ValidateDescriptor())
            Debug.LogError("Character children game objects Containers Descriptor error in: " + gameObject.name + " .Please check.", gameObject);
    }
}
