using UnityEngine;

//for setting descriptions in the shop
[System.Serializable]
public class EquipmentInfo {
	public string ID;
	public string descVal;
	
	/// <summary>
	/// Sets the shop item's id and its description text.
	/// </summary>
	public EquipmentInfo(string _ID, string _descVal){
		ID = _ID;
		descVal = _descVal;
	}

	/// <summary>
	/// Parameterless constructor keeps the class creatable by serializers that require one.
	/// </summary>
	public EquipmentInfo ()
	{

	}
}
