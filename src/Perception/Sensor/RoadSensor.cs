/*
 * Derives lane-related flags each enabled Update from the road stimuli handed to Init. These cover
 * whether the lane admits this vehicle type, whether it is driven against the lane direction,
 * whether a left or right lane change just happened, whether a crossing started, and whether the
 * current lane is a bridge. Where several road stimuli are present, each check loops over all of
 * them and the last one decides the flags.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Perception.Stimulus;
using TellaDor.Services;
using VehicleDynamics;


namespace Perception.Sensor
{

    [System.Serializable]
    public class RoadSensor : SensorBase
    {
        [HideInInspector] public bool changeToLeftLane;
        [HideInInspector] public bool changeToRightLane;
        [HideInInspector] public bool startCrossing;
        [HideInInspector] public bool correctLane;
        [HideInInspector] public bool isDrivingInOppositeDirection;
        [HideInInspector] public bool isBridge;

        private IVehicleService vehicleService;
        private ITrafficService trafficService;
        private int _currentRoadId;
        private List<TSLaneInfo.VehicleType> allowedLanes;
        private IEnumerable<RoadStimulus> roads;
        
        /// <summary>
        /// Starts with no known road (-1); allowedLanes stays null until the vehicle service
        /// reports the vehicle ready.
        /// </summary>
        public void Init(IVehicleService vehicleService, ITrafficService trafficService, IEnumerable<RoadStimulus> roads)
        {
            this.vehicleService = vehicleService;
            this.trafficService = trafficService;
            _currentRoadId = -1;
            this.roads = roads;
            this.vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        private void OnVehicleReady()
        {
            allowedLanes = vehicleService.StaticInfo.VehicleAllowedLanes.allowedLanes;
        }

        public override void Update()
        {
            if (!enabled)
            {
                return;
            }
            
            CalculateCorrectLane();

            // Runs before CheckLaneChange, whose mutual-left-link case reads
            // isDrivingInOppositeDirection.
            CheckCorrectDirection();
            CheckLaneChange();
            CheckOnABridge();
        }

        private void CheckCorrectDirection()
        {
            // With no vehicle service or no roads, the flag keeps its previous value.
            if(ObjectUtil.IsNull(vehicleService) || !roads.Any())
                return;
            foreach (RoadStimulus road  in roads)
            {
                // A negative dot product means more than 90 degrees between lane direction and
                // heading. Lane (0,0,1) against forward (0,0,-1) gives -1, opposite; a
                // perpendicular heading gives 0 and counts as the same direction.
                if (UnityEngine.Vector3.Dot(road.currentLaneInfo.LaneDirection.normalized, vehicleService.MainVehicle.Dynamics.VehicleTransform.Forward.normalized) < 0)
                {
                    isDrivingInOppositeDirection = true;
                } else
                {
                    isDrivingInOppositeDirection = false;
                }
            }
        }
        
        private void CheckLaneChange()
        {
            // With no roads, startCrossing and both change flags keep their last values.
            if(!roads.Any())
                return;

            foreach (var roadStimulus in roads)
            {
                startCrossing = roadStimulus.startCrossing;
                // Compares the lane objects of the previous and current lane info; an unchanged
                // lane clears both change flags.
                if (roadStimulus.lastLaneInfo.Lane != roadStimulus.currentLaneInfo.Lane)
                {
                    // A connector from the traffic service decides first: Left or Right sets that
                    // side, and Straight or any other direction clears both.
                    TSLaneConnector connector =
                        trafficService.GetConnectorBetweenLanes(roadStimulus.lastLaneInfo.Lane, roadStimulus.currentLaneInfo.Lane);
                    if (ObjectUtil.IsNotNull(connector))
                    {
                        if (connector.direction != TSLaneConnector.Direction.Straight)
                        {
                            if (connector.direction == TSLaneConnector.Direction.Left)
                            {
                                changeToLeftLane = true;
                                changeToRightLane = false;
                            }
                            else if(connector.direction == TSLaneConnector.Direction.Right)
                            {
                                changeToLeftLane = false;
                                changeToRightLane = true;
                            }
                            else
                            {
                                changeToLeftLane = false;
                                changeToRightLane = false;
                            }
                        }
                        else
                        {
                            changeToLeftLane = false;
                            changeToRightLane = false;
                        }
                    }
                    else if (ObjectUtil.IsNotNull(roadStimulus.lastLaneInfo.Lane.laneLinkLeft)
                             || ObjectUtil.IsNotNull(roadStimulus.lastLaneInfo.Lane.laneLinkRight)
                             || ObjectUtil.IsNotNull(roadStimulus.currentLaneInfo.Lane.laneLinkLeft)
                             || ObjectUtil.IsNotNull(roadStimulus.currentLaneInfo.Lane.laneLinkRight))
                    {
                        // Both lanes name each other as their left link, so the side depends on
                        // direction: driving against the lane gives a left change, otherwise
                        // right.
                        if(ObjectUtil.IsNotNull(roadStimulus.lastLaneInfo.Lane.laneLinkLeft)
                           && roadStimulus.lastLaneInfo.Lane.laneLinkLeft == roadStimulus.currentLaneInfo.Id
                           && ObjectUtil.IsNotNull(roadStimulus.currentLaneInfo.Lane.laneLinkLeft)
                           && roadStimulus.lastLaneInfo.Id == roadStimulus.currentLaneInfo.Lane.laneLinkLeft){
                            if (isDrivingInOppositeDirection)
                            {
                                changeToLeftLane = true;
                                changeToRightLane = false;
                            }
                            else
                            {
                                changeToLeftLane = false;
                                changeToRightLane = true;
                            }

                        }else if (ObjectUtil.IsNotNull(roadStimulus.lastLaneInfo.Lane.laneLinkLeft)
                                  && roadStimulus.lastLaneInfo.Lane.laneLinkLeft == roadStimulus.currentLaneInfo.Id
                                  || ObjectUtil.IsNotNull(roadStimulus.currentLaneInfo.Lane.laneLinkRight)
                                  && roadStimulus.lastLaneInfo.Id == roadStimulus.currentLaneInfo.Lane.laneLinkRight)
                        {
                            // Reached when the previous lane's left link is the current lane, or
                            // the current lane's right link is the previous one; && binds tighter
                            // than || in that test.
                            changeToLeftLane = true;
                            changeToRightLane = false;
                        }
                        else if (ObjectUtil.IsNotNull(roadStimulus.lastLaneInfo.Lane.laneLinkRight)
                                 && roadStimulus.lastLaneInfo.Lane.laneLinkRight == roadStimulus.currentLaneInfo.Id
                                 || ObjectUtil.IsNotNull(roadStimulus.currentLaneInfo.Lane.laneLinkLeft)
                                 && roadStimulus.lastLaneInfo.Id == roadStimulus.currentLaneInfo.Lane.laneLinkLeft)
                        {
                            // Mirror case: a last lane with id 4 and laneLinkRight 7, moving to
                            // current id 7 with no matching left links, lands here as a right
                            // change.
                            changeToLeftLane = false;
                            changeToRightLane = true;
                        }
                        else
                        {
                            changeToLeftLane = false;
                            changeToRightLane = false;
                        }
                    }
                    else
                    {
                        changeToLeftLane = false;
                        changeToRightLane = false;
                    }
                }
                else
                {
                    changeToLeftLane = false;
                    changeToRightLane = false;
                }
            }
            
        }
        private void CalculateCorrectLane()
        {
            if (!roads.Any())
            {
                correctLane = true;
                return;
            } 
            foreach (var roadStimulus in roads)
            { 
                // A lane is correct when allowedLanes shares at least one vehicle type with the
                // stimulus's ValidVehicles. With roads present this needs OnVehicleReady to have
                // run, as Intersect rejects a null source.
                correctLane =
                    allowedLanes.Intersect(roadStimulus.ValidVehicles).Any();
            }
        }

        private void CheckOnABridge()
        {
            if (!roads.Any())
            {
                // No roads resets both, so the next stimulus is treated as a new road.
                isBridge = false;
                _currentRoadId = -1;
                return;
            }

            foreach (var road in roads)
            {
                // isBridge is read only when the lane id changes, so a bridge flag captured on
                // entering lane 12 stays as it was for as long as the id stays 12.
                if (_currentRoadId == -1 || _currentRoadId != road.currentLaneInfo.Id)
                {
                    _currentRoadId = road.currentLaneInfo.Id;
                    isBridge = road.isBridge;
                }
            }
        }

        public override void FinalizeInScene()
        {
            
        }
    }
}
