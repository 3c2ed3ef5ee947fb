/*
 * Route-level defaults used when a route is created, plus the entity type a new route uses.
 */
using System;
using TellaDor.Configuration;
using UnityEngine;
using Zenject;
using static RouteCreator.AssetType;

[Serializable]
public class RouteDefaultSettings
{
	const string baseNameTlTip = "Base name used for the default route name creation";
	const string initSpeedTltip = "Entity speed in the first node when the route starts";
	const string loopTltip = "Start the route once again when the route finishes";

	[Tooltip(baseNameTlTip)]
	public String baseName;
	[Tooltip(initSpeedTltip)]
	public float initialSpeedInKmh;
	[Tooltip(loopTltip)]
	public Boolean loop;

	/// <summary>
	/// Filled by Container.Inject in FreeRoutesInstaller; FreeRouteEntityType reads it on every
	/// get, so injection must come first.
	/// </summary>
	[Inject] IConfiguration configuration;

	private bool isTMLogSim;

	[HideInInspector]
	public RouteCreator.AssetType FreeRouteEntityType {
		get {
			// Re-evaluated on each read: a base product of LOGSIM, ignoring case, yields
			// logsimVehicle, and anything else yields vehicle.
			isTMLogSim = configuration.TMBaseProduct.Equals("LOGSIM", StringComparison.InvariantCultureIgnoreCase);
			return isTMLogSim ? logsimVehicle : vehicle;
		}
	}
}
