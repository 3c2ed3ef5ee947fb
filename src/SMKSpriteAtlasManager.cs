/*
 * Loads a sprite atlas through the bundle service and hands it to callers by callback. Each
 * request queues its callback and starts a load. A non-null result is cached, and every queued
 * callback is invoked with it.
 */
using TellaDor.Services;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.U2D;
using System;

public class SMKSpriteAtlasManager
{
    private IBundleService bundleService;
    private SpriteAtlas atlas;

    private Stack atlasResolvedCallback;
    public SMKSpriteAtlasManager(IBundleService bundleService)
    {
        this.bundleService = bundleService;
    }

    public SpriteAtlas GetSpriteAtlas(string atlasName, Action<UnityEngine.Object> onAtlasReady)
    {
        if (atlasResolvedCallback == null)
        {
            atlasResolvedCallback = new Stack();
        }
        atlasResolvedCallback.Push(onAtlasReady);
        bundleService.LoadAsset(atlasName, OnLoadCompleted);
        // Returns whatever an earlier load cached, which is null until the first load completes.
        return atlas;
    }

    protected void OnLoadCompleted(UnityEngine.Object data)
    {
        if (ObjectUtil.IsNotNull(data))
        {
            atlas = (SpriteAtlas)data;
            if (ObjectUtil.IsNotNull(atlasResolvedCallback))
            {
                // Callbacks run in reverse order of request. A null result leaves them queued for
                // a later load.
                while (atlasResolvedCallback.Count > 0)
                {
                    ((Action<UnityEngine.Object>)atlasResolvedCallback.Pop())(atlas);
                }
            }
        }
    }
}
