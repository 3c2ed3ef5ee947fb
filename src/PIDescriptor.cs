/*
 * Shows its optional objects only in instructor mode with a billboard enabled.
 */
using System;
using TellaDor.Configuration;
using TellaDor.SimulatorModes;
using Zenject;

public class PIDescriptor : OptionalGameObjectsDescriptor
{
    [Inject]
    ISimulatorModes simMode; 
    [Inject]
    IConfiguration _configuration;
    
    public override void Apply()
    {
        condition = IsPi;
        base.Apply();
    }

    private bool IsPi()
    {
        return simMode.IsInstructorMode() && IsInstructorWithBillboard();
    }

    private bool IsInstructorWithBillboard()
    {
        // A missing configuration counts as enabled; otherwise the Product_InstVehicle_Billboard
        // value must differ from NONE.
        return !ObjectUtil.IsNotNull(_configuration) || !_configuration.GetStrValue("Product_InstVehicle_Billboard").Equals("NONE");
    }

}
