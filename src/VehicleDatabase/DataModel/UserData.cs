/*
 * Root of the editable data: user vehicles, motor vehicles, trailers and variable definitions. The
 * remove and type-change methods keep references consistent, so deleting or retyping an entry also
 * updates every item that points to it by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VehicleDatabase;
using VehicleDatabase.DataModel;

namespace VehicleDatabase.DataModel
{
    [Serializable]
    public class UserData
    {
        public UserVehicleCollection userVehicles;
        public MotorVehicleCollection motorVehicles;
        public TrailerCollection trailers;
        public VariableDefinitionCollection variables;

        public UserData()
        {
            userVehicles = new UserVehicleCollection();
            motorVehicles = new MotorVehicleCollection();
            trailers = new TrailerCollection();
            variables = new VariableDefinitionCollection();
        }

        public void RemoveUserVehicle(int id)
        {
            userVehicles.RemoveById(id);
        }

        public void RemoveMotorVehicle(int id)
        {
            motorVehicles.RemoveById(id);

            // Runs after the removal, so First never returns the deleted vehicle; with none left,
            // the affected user vehicles get id 0.
            var firstMotorVehicleId = !motorVehicles.IsEmpty() ? motorVehicles.First().id : 0;
            var userVehicleToChange = userVehicles.Where(us => us.motorVehicleId == id);
            foreach (var user in userVehicleToChange)
            {
                user.motorVehicleId = firstMotorVehicleId;
            }
        }

        public void RemoveTrailer(int id)
        {
            trailers.RemoveById(id);
            // Drops the trailer id from each user vehicle's trailer list.
            userVehicles.ForEach(us => us.trailersId.RemoveAll(id));
        }

        public void RemoveVariable(int id)
        {
            variables.RemoveById(id);
            // Each item keeps its own Variable per definition id, so all three collections must be
            // cleared of it.
            userVehicles.ForEach(us => us.values.Remove(id));
            motorVehicles.ForEach(mv => mv.values.Remove(id));
            trailers.ForEach(tv => tv.values.Remove(id));
        }

        /// <summary>
        /// An unknown id makes GetById return null, and the first line throws. Variable.SetType
        /// resets every stored value of this variable to its default.
        /// </summary>
        public void ChangeVariableType(int id, VariableDefinition.VariableType varType)
        {
            variables.GetById(id).VarType = varType;
            userVehicles.ForEach(us => us.values.SetType(id, varType));
            motorVehicles.ForEach(mv => mv.values.SetType(id, varType));
            trailers.ForEach(tv => tv.values.SetType(id, varType));
        }

        public void RemoveAll()
        {
            userVehicles.Clear();
            motorVehicles.Clear();
            trailers.Clear();
            variables.Clear();
        }
    }
}
