/*
 * Applies crash damage to the player when it hits named arena objects, accumulating it in the
 * shared GlovalVars.DAMAGE and, when GlovalVars.tieneVibracion is set, vibrating the device for
 * each hit that counts.
 */
using System;
using UnityEngine;

public class PlayerCollisionController : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	// Salta con otros coches
	void OnCollisionEnter(Collision collision)
	{
		// Matching is by the object's exact, case-sensitive name, not its tag; any other name
		// leaves DAMAGE unchanged and does not vibrate.
		string name = collision.gameObject.name;
		if (name.Equals ("Fardo")) 
		{
			print ("Player choca contra --> " + collision.gameObject.name);
			GlovalVars.DAMAGE += 1;
			if (GlovalVars.tieneVibracion) 
			{
				Vibration.Vibrate (750);
			}
		} 
		else if(name.Equals("Rueda"))
		{
			print ("Player choca contra --> " + collision.gameObject.name);
			GlovalVars.DAMAGE += 2.5F;
			if (GlovalVars.tieneVibracion) 
			{
				Vibration.Vibrate (750);
			}
		}
		else if (name.Equals("Pared"))
		{
			print ("Player choca contra --> " + collision.gameObject.name);
			GlovalVars.DAMAGE += 3;
			if (GlovalVars.tieneVibracion) 
			{
				Vibration.Vibrate (750);
			}
		}
		else if (name.Equals("IA_GT40"))
		{
			print ("Player choca contra --> " + collision.gameObject.name);
			// Hitting the AI car costs the most: 5, against 1, 2.5 and 3 for the cases above.
			GlovalVars.DAMAGE += 5;
			if (GlovalVars.tieneVibracion) 
			{
				Vibration.Vibrate (750);
			}
		}
	}
}
