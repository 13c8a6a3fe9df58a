/*
 * Contract for adding or deleting equipment by id, one at a time or as a list.
 */
using System.Collections.Generic;

public interface IEquipmentsChange
{
	void AddEquipment(int equipmentID);
	void DeleteEquipment(int equipmentID);
	void AddEquipments(List<int> equipmentIDs);
	void DeleteEquipments(List<int> equipmentIDs);

}
