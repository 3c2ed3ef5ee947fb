/// <summary>
/// Tags of the scene entities (several per entity, through MultiTag): what the perception sensors look for and
/// what the collision listeners tell apart.
/// </summary>
public enum Tags
{
    Ground,
    Furniture,
    DynamicSceneElement,
    Cone,
    Pallet,
    Box,
    Can,
    Bike,
    ParkedVehicle,
    VehicleStoppedOnRoad,
    BusStop,
    StopTrigger,
    Railway,
    EscapeLane,
    Concrete_Collider,
    Metal_Collider,
    Wood_Collider,
    Plastic_Collider,
    Meat_Collider,
    PowerLine,
    ExpansionJoint
}
