/*
 * Collects every DeformableMeshZone in the scene, optionally keeps only those for one vehicle
 * name, and injects dependencies into each before initializing it. Server mode also creates and
 * initializes a LOD object per zone, while client mode passes true to InitZone and creates no LOD.
 * Dispose disposes each zone and then sets the list to null, so a second call finds no list.
 */
using Assets.tellador.platform.DeformableMeshes;
using TellaDor.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

public class DeformableMeshController : MonoBehaviour, IDisposable
{
	[SerializeField]
	private List<DeformableMeshZone> _deformableMeshZones;
	public List<DeformableMeshZone> DeformableMeshZones { get { return _deformableMeshZones; } }


	public void InitializeInServerMode(DiContainer container, DeformableMeshLODFactory lodFactory, string vehiclename = null)
	{
		_deformableMeshZones = FindObjectsOfType<DeformableMeshZone>().ToList();

		if (ObjectUtil.IsNotNull(vehiclename))
		{
			// A null name keeps the zones of every vehicle.
			_deformableMeshZones.RemoveAll((item) => item.VehicleName != vehiclename);
		}

		if (ObjectUtil.IsNotNull(_deformableMeshZones) && _deformableMeshZones.Count > 0)
		{
			for (int i = 0; i < _deformableMeshZones.Count; i++)
			{
				container.Inject(_deformableMeshZones[i]);
				_deformableMeshZones[i].InitZone(false);

				lodFactory.Create(_deformableMeshZones[i]).InitLOD();
			}
		}
	}

	public void InitializeInClientMode(DiContainer container, DeformableMeshLODFactory lodFactory, string vehiclename = null)
	{
		_deformableMeshZones = FindObjectsOfType<DeformableMeshZone>().ToList();
		if (ObjectUtil.IsNotNull(vehiclename))
		{
			_deformableMeshZones.RemoveAll((item) => item.VehicleName != vehiclename);
		}

		if (ObjectUtil.IsNotNull(_deformableMeshZones) && _deformableMeshZones.Count > 0)
		{
			for (int i = 0; i < _deformableMeshZones.Count; i++)
			{
				container.Inject(_deformableMeshZones[i]);
				_deformableMeshZones[i].InitZone(true);
			}
		}
	}

	public void Dispose()
	{
		foreach (DeformableMeshZone item in DeformableMeshZones)
		{
			item.Dispose();
		}
		_deformableMeshZones.Clear();
		_deformableMeshZones = null;
	}
}
