/*
 * Stores the GameObject of the Component held in component into storeGameObject and finishes at
 * once; a null or non-Component value throws.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Zenject;

[ActionCategory("GameObject")]
public class GetGameObject : FsmStateAction
{
	[ObjectType(typeof(Component))]
	public FsmObject component;

	[RequiredField]
    [UIHint(UIHint.Variable)]
	public FsmGameObject storeGameObject;
    
	public override void OnEnter ()
    {
		GameObject effectObj = ((Component)this.component.Value).gameObject;
		this.storeGameObject.Value = effectObj;
        Finish();
	}
}
