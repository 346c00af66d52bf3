/*
 * Turns an animal code into a name by array index.
 */
using UnityEngine;

public class FindAnimalString : MonoBehaviour {
	public string[] animalNames;

	public string CodeToName(int code){
		return animalNames[code];
	}
}
