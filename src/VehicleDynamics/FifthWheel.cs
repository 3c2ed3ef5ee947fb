/*
 * Serializable coupling flag, true by default, that can be set, cleared, toggled or assigned
 * directly.
 */
using System;
using UnityEngine;

namespace VehicleDynamics{
	[Serializable]
	public class FifthWheel : IFifthWheel{
		[SerializeField]
		private bool isCoupled = true;

		public bool IsCoupled{
			get { return isCoupled; }
		}

		public void Couple(){
			isCoupled = true;
		}

		public void DisCouple(){
			isCoupled = false;
		}

		public void SetState(bool newState) {
			isCoupled = newState;
		}

		public void Toggle(){
			isCoupled = !isCoupled;
		}
	}
}
