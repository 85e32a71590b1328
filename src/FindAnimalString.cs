/*
 * Maps an animal code to an English name. Codes 0 to 11 and 20 to 27 have names. Every other code,
 * including negative codes and 12 to 19, returns Zombie.
 */
using UnityEngine;

public class FindAnimalString : MonoBehaviour
{
	public string CodeToName(int code)
	{
		// Codes below 20 go through the first group of names; all others go through the second.
		if(code < 20)
		{
			if(code == 0)
				return "Rhinoceros";
			else if(code == 1)
				return "Moose";
			else if(code == 2)
				return "Gorilla";
			else if(code == 3)
				return "Elephant";
			else if(code == 4)
				return "Buffalo";
			else if(code == 5)
				return "Giraffe";
			else if(code == 6)
				return "Camel";
			else if(code == 7)
				return "Deer";
			else if(code == 8)
				return "Zebra";
			else if(code == 9)
				return "Gazelle";
			else if(code == 10)
				return "Boar";
			else if(code == 11)
				return "Hippo";
		}
		else
		{
			if(code == 20)
				return "Bear";
			else if(code == 21)
				return "Lion";
			else if(code == 22)
				return "Cheetah";
			else if(code == 23)
				return "Tiger";
			else if(code == 24)
				return "Fox";
			else if(code == 25)
				return "Wolf";
			else if(code == 26)
				return "Hyena";
			else if(code == 27)
				return "Crocodile";
		}
		// Reached by any code without its own branch, for example 15 or 30.
		return "Zombie";	
	}
}
