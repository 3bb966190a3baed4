/*
 * Maps consumable types to id strings by array index, so the array must follow the enum order; the
 * reverse lookup returns the first entry prefixing the id, else Wing.
 */
using UnityEngine;

public class Values : MonoBehaviour {
	public enum CS_TYPE {
		Wing,
		Boost,
		Gold,
		Exp,
		Score,
		Color,
		Powerup,
		All_in_one
	};
	
	static string[] CS_ID_Val = {
		"cs_wing",
		"cs_bst",
		"cs_gold",
		"cs_exp",
		"cs_s",
		"cs_color",
		"cs_pu",
		"cs_all"
	};
	
	public static string CS_ID(CS_TYPE type) {
		return CS_ID_Val[(int)type];	
	}
	
	public static CS_TYPE CS_ID_TO_TYPE(string id) {		
		for(int i = 0; i < CS_ID_Val.Length; i++) {
			if (id.StartsWith(CS_ID_Val[i])) {
				return (CS_TYPE)i;
			}
		}
		
		return CS_TYPE.Wing;
	}
};
