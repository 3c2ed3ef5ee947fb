/*
 * Coroutine action that waits a frame, runs garbage collection, waits for
 * Resources.UnloadUnusedAssets, collects again, waits another frame and only then finishes the
 * state.
 */
using System.Collections;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("JALTALOR Configuration")]
public class CleanUpAction: FsmStateAction
{
    public override void OnEnter()
    {
        base.OnEnter();

        StartCoroutine(CleanUp());
    }

    private IEnumerator CleanUp()
    {
        yield return null;

        System.GC.Collect();
        yield return Resources.UnloadUnusedAssets();
        System.GC.Collect();

        yield return null;
        Finish();
    }
}
