/*
 * Keeps the lane the perceiver is on and the lane before it. Refresh merges a newer detection: a
 * forced one replaces the lane at once, one on a connector only raises startCrossing, and a
 * connector-free one is adopted only when its detection time differs from the stored one by more
 * than two seconds. Update lets lastLaneInfo catch up with currentLaneInfo four seconds after the
 * last accepted detection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TellaDor.Services;
using Perception.Awareness;

namespace Perception.Stimulus
{
    public class RoadStimulus : StimulusBase
    {
        public List<TSLaneInfo.VehicleType> ValidVehicles
        {
            get
            {
                return currentLaneInfo.AllowedVehicleTypes;
            }
        }

        public LaneInfo lastLaneInfo;
        public LaneInfo currentLaneInfo;

        public bool startCrossing;
        public bool forceUpdate;

        private const float LifeTime = 4f;
        private const float thresholdTime = 2f;
        public bool isBridge;

        public override object Source
        {
            get
            {
                return currentLaneInfo;
            }
        }

        public RoadStimulus(LaneInfo laneInfo, IAwareness awareness) : base(StimulusBase.Type.Traffic_Road, awareness)
        {
            // Both fields start on the same copy, so Update does nothing until Refresh gives
            // currentLaneInfo a new lane.
            lastLaneInfo = new LaneInfo(laneInfo);
            currentLaneInfo = lastLaneInfo;
            startCrossing = false;
            isBridge = EnumUtils.HasValue(currentLaneInfo.Lane.laneAuxInfo, TSLaneInfo.LaneTypeInfo.Bridge);
        }

        public RoadStimulus(LaneInfo laneInfo, IAwareness awareness, bool forceUpdate) : base(StimulusBase.Type.Traffic_Road, awareness)
        {
            lastLaneInfo = new LaneInfo(laneInfo);
            currentLaneInfo = lastLaneInfo;
            this.forceUpdate = forceUpdate;
            startCrossing = false;
            isBridge = EnumUtils.HasValue(currentLaneInfo.Lane.laneAuxInfo, TSLaneInfo.LaneTypeInfo.Bridge);
        }

        public override bool IsSameSource(object other)
        {
            // Any value matches, so every road stimulus is treated as the same source.
            return true;
        }

        public override void Refresh(StimulusBase stimulus)
        {
            RoadStimulus road = stimulus as RoadStimulus;
            if (road != null)
            {
                if (road.forceUpdate)
                {
                    base.Refresh(stimulus);
                    lastLaneInfo = currentLaneInfo;
                    currentLaneInfo = road.currentLaneInfo;
                    return;
                }
                if (!startCrossing && ObjectUtil.IsNotNull(road.currentLaneInfo.Connector))
                {
                    startCrossing = true;
                }

                if (ObjectUtil.IsNull(road.currentLaneInfo.Connector))
                {
                    startCrossing = false;
                    // Example: with a stored stamp of 10 s, an incoming 11.5 s gives 1.5 and is
                    // ignored, while 12.5 s is accepted. Rejected detections do not restamp, so
                    // the window counts from the last accepted one.
                    if (Mathf.Abs(road.detectedTimeStamp - detectedTimeStamp) > thresholdTime)
                    {
                        base.Refresh(stimulus);
                        lastLaneInfo = currentLaneInfo;
                        currentLaneInfo = road.currentLaneInfo;
                        isBridge = road.isBridge;
                    }
                }
            }
        }

        public override void Update()
        {

            if (ObjectUtil.IsNotNull(Source) && lastLaneInfo != currentLaneInfo)
            {
                // Example: a lane accepted at 20 s stays different from lastLaneInfo until the
                // first Update after 24 s.
                if (Time.timeSinceLevelLoad - detectedTimeStamp > LifeTime)
                {
                    lastLaneInfo = currentLaneInfo;
                }
            }
        }
    }
}
