using System;
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;
using UnityStandardAssets.Vehicles.Ball;

public class IACollisionController : MonoBehaviour {

	private int CollisionCounter;
	private bool isAlive = true;

	// Use this for initialization
	void Start () 
	{
		this.CollisionCounter = 0;
	}

	// Update is called once per frame
	void Update () 
	{
		
	}

	// Provocamos los devastadores choques en las rotondas 
	void OnCollisionEnter(Collision collision)
	{
		string tag = collision.gameObject.tag;
		if (tag.Equals ("Player")) 
		{
			print ("IA choca contra --> " + tag);
			this.CollisionCounter++;
			print ("CollisionCounter --> " + this.CollisionCounter);
			if (this.CollisionCounter >= 3 && this.isAlive) 
			{
				this.isAlive = false;
				// Desactivamos el script que conduce a la IA
				this.GetComponent<CarAIControl> ().enabled = false;
				// Reducimos el numero de enemigos vivos
				GlovalVars.ENEMY_COUNTER--;
				// comprueba si has acabado con todos los enemigos
				if (GlovalVars.ENEMY_COUNTER <= 0) 
				{
					GlovalVars.SUCCESS = true;
				}
			}
		}
	}
}
