/*
 * Flies an aircraft from a start airbase to an attack point, carries out its configured attack,
 * then flies to an end airbase and deactivates. Attack reads the weapon from metaData, works out
 * the target through SetTarget and starts a state-machine coroutine; only BOMBER and Soldiers
 * start one. Each run of that coroutine advances currentState through None, RunWay, Fly, Attack
 * and Land by at most one step, waits a frame and starts itself again until the state returns to
 * None. The bomber drops one bomb. The soldier run lowers a rope, descends until a downward
 * raycast finds ground, then spawns pooled SpecialEnemy objects at intervals up to maxSoldier.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FPSWeapons
{
	/// <summary>
	/// Settings for one sortie: Speed scales every movement step, and maxSoldier is how many
	/// soldiers one drop spawns.
	/// </summary>
	[System.Serializable]
	public class CurrentAirCraft
	{
		public AircraftWeapons weapon;
		public Transform startAirbase;
		public Transform endAirbase;
		public Transform attackTransform;
		
		public float Speed;
		public int maxSoldier ;
	}
	public class AircraftController : MonoBehaviour
	{
		
		/// <summary>
		/// A spinning part; rotation is in degrees per second and is scaled by deltaTime in
		/// WingsRotation.
		/// </summary>
		[System.Serializable]
		public class Wings
		{
			public string name = "wing";
			public Transform wingTransform;
			public Vector3 rotation;
			
		}
		
		
		public AircraftType type;
		AircraftWeapons aircraftWeapon;
		AudioSource audioSource;
		public HeliState currentState;
		public List <Wings> wing ;
		public Transform bombDropPoint;
		public CurrentAirCraft metaData;
		Quaternion landRotation ;
		
		/// <summary>
		/// The attack point's x and z, held at the start airbase's height.
		/// </summary>
		Vector3 targetPosition;
		
		Quaternion targetRotation;
		
		
		[Header ("Soldiers") , Range (0,10)]
		public float waitTime = 2.0f;
		[Range (0,10)]
		public float scaleLimit = 4.0f;
		[Range (0,1)]
		public float ropeDropPickSpeed = .1f;
		[Range (0,20)]
		public float hitDistance = 5.0f;
		
		public GameObject bombPrefab;
		/// <summary>
		/// An absolute Time.time deadline for the next soldier spawn or for leaving.
		/// </summary>
		float currentWaitTime ;
		int currentSoldier ;
		bool isDone ;
		GameObject enemy ;
		public Transform commandoRope;
		Ray ray ;
		RaycastHit hit ;
		public LayerMask hitMask;
		/// <summary>
		/// Becomes true once the ground is within hitDistance below; it is cleared when the
		/// aircraft leaves the attack.
		/// </summary>
		public bool isHit;
		
		
		
		
		void Start ()
		{
			audioSource = gameObject.GetComponent <AudioSource >();
			if (audioSource)
			{
				
			}
		}
		
		public void Attack ()
		{
			
			aircraftWeapon = metaData.weapon;
			SetTarget();
			switch (aircraftWeapon)
			{
				case AircraftWeapons.None :
				
				break;
				
				case AircraftWeapons.BOMBER :
				StopCoroutine ("BomberController");
				StartCoroutine (BomberController ());
				break ;
				
				case AircraftWeapons.ROCKET :
				
				break;
				
				case AircraftWeapons.Soldiers :
				print (aircraftWeapon);
				StopCoroutine ("SoldierController");
				StartCoroutine (SoldierController ());
				break;
				
			}
			
		}
		
		void SetTarget ()
		{
			
			targetPosition = metaData.attackTransform.position;
			// Keeps level flight, e.g. attack point (10, 0, 20) with the airbase at y 50 gives
			// (10, 50, 20).
			targetPosition = new Vector3 (targetPosition.x, metaData.startAirbase.position.y, targetPosition.z);
			
			// The direction keeps its height difference, so the aircraft turns nose-down toward
			// the attack point rather than toward the level target.
			Vector3 targetDir =  (metaData.attackTransform.position - metaData.startAirbase.position).normalized;
			targetRotation = Quaternion.LookRotation(targetDir);
		}
		
		IEnumerator BomberController ()
		{
			switch (currentState)
			{
				case HeliState.None :
				currentState = HeliState.RunWay;
				break;
				
				case HeliState.RunWay :
				transform.position = metaData.startAirbase.position ;
				currentState = HeliState.Fly;
				break;
				
				case HeliState.Fly :
				WingsRotation();
				// The Lerp factor is deltaTime / distance * Speed, which moves Speed units per
				// second: at distance 100, Speed 20 and deltaTime 0.02 the factor is 0.004, a 0.4
				// unit step. Once the factor reaches 1, Lerp clamps onto the target exactly, which
				// is what lets the exact Equals check below succeed.
				transform.position = Vector3.Lerp (transform.position,targetPosition,  (Time.deltaTime / Vector3.Distance (transform.position ,targetPosition )) * metaData.Speed );
				transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * (metaData.Speed / 2) );
				if (transform.position.Equals (targetPosition))
				{
					
					currentState = HeliState.Attack;
				}
				break;
				
				case HeliState.Attack :
				GameObject bombObj = GameObject.Instantiate(bombPrefab, bombDropPoint.position, bombDropPoint.rotation);
				Rigidbody bombRigidBody = bombObj.GetComponent<Rigidbody>();
				
				
				if (bombRigidBody)
				{
					bombRigidBody.AddForce(bombRigidBody.transform.forward*15, ForceMode.VelocityChange);
				}
				// The landing heading is fixed once, from the drop point toward the end airbase.
				landRotation = Quaternion.LookRotation ((metaData.endAirbase.position - transform.position).normalized);
				currentState = HeliState.Land;
				break ;
				
				
				
				case HeliState.Land :
				WingsRotation();
				transform.position = Vector3.Lerp (transform.position,metaData.endAirbase.transform.position,  (Time.deltaTime / Vector3.Distance (transform.position ,metaData.endAirbase.transform.position )) * metaData.Speed );
				transform.rotation = Quaternion.Slerp (transform.rotation,landRotation,Time.deltaTime);
				if (transform.position.Equals (metaData.endAirbase.position ))
				{
					
					currentState = HeliState.None;
					// Deactivating the object also stops its coroutines; the state is already
					// None, so the next Attack starts from the runway.
					gameObject.SetActive (false);
				}
				break;
				
			}
			
			// Each run handles one state per frame, so None to RunWay to Fly takes one frame per
			// step before any movement happens.
			yield return null;
			StopCoroutine ("BomberController");
			if (!currentState.Equals(HeliState.None))
			{
				StopCoroutine ("BomberController");
				StartCoroutine (BomberController());
			}
		}
		
		IEnumerator SoldierController ()
		{
			switch (currentState)
			{
				case HeliState.None :
				currentState = HeliState.RunWay;
				break;
				
				case HeliState.RunWay :
				transform.position = metaData.startAirbase.position ;
				currentState = HeliState.Fly ;
				break;
				
				case HeliState.Fly :
				WingsRotation();
				// Beyond 6 units each step covers deltaTime of the remaining distance, slowing as
				// it nears, e.g. 1.2 units at 60 away with deltaTime 0.02. Within 6 units it
				// switches to the constant-speed step, whose clamp lets it reach the point.
				if (Vector3.Distance (transform.position , targetPosition ) > 6)
				transform.position = Vector3.Lerp(transform.position, targetPosition,  Time.deltaTime );
				else
				transform.position = Vector3.Lerp(transform.position, targetPosition,  (Time.deltaTime / Vector3.Distance (transform.position ,targetPosition )) * metaData.Speed  );
				transform.rotation = Quaternion.Slerp (transform.rotation, targetRotation , Time.deltaTime * (metaData.Speed/2) );
				
				// Unity's Vector3 == allows a tiny tolerance, so arrival counts just before the
				// exact clamp.
				if (transform.position == targetPosition)
				{
					// The first spawn may come waitTime after arrival at the earliest.
					currentWaitTime = Time.time + waitTime ;
					currentState = HeliState.Attack ;
				}
				break ;
				
				case HeliState.Attack :
				WingsRotation();
				// The rope grows by ropeDropPickSpeed each frame while it is shorter than
				// scaleLimit, so its last step can pass the limit.
				if (commandoRope.transform.localScale.y < scaleLimit)
				commandoRope.transform.localScale += new Vector3 (0, ropeDropPickSpeed, 0);
				if (!isHit)
				{
					// Until ground is found below, the aircraft keeps closing on attackTransform
					// at a fifth of its speed and turning toward its rotation.
					isHit = 	RayCastHit();
					transform.position = Vector3.Lerp (transform.position,metaData.attackTransform.position,  (Time.deltaTime / Vector3.Distance (transform.position ,metaData.attackTransform.position ) )* metaData.Speed /5 );
					transform.rotation = Quaternion.Slerp (transform.rotation, metaData.attackTransform.rotation , Time.deltaTime * (metaData.Speed / 20) ) ;
				}
				else if  ( Time.time > currentWaitTime && !isDone )
				{
					// Soldiers appear at the rope end, each at least waitTime after the previous,
					// e.g. waitTime 2 and maxSoldier 3 gives three spawns about two seconds apart.
					enemy = PoolingManager.Instance.getPoolPrefab (PoolObjectType.SpecialEnemy, commandoRope.position, commandoRope.rotation);
					enemy.SetActive (true);
					currentWaitTime = Time.time + waitTime ;
					currentSoldier++;
					if (currentSoldier >= metaData.maxSoldier)
					{
						isDone = true;
					}
				}
				else if (isDone && Time.time > currentWaitTime )
				{
					currentSoldier = 0 ;
					isDone = false;
					isHit = false;
					landRotation = Quaternion.LookRotation ((metaData.endAirbase.position - transform.position).normalized);
					currentState = HeliState.Land;
				}
				break ;
				
				case HeliState.Land :
				// The rope shrinks by the same step each frame while its height is above zero.
				if (commandoRope.transform.localScale.y > 0)
				commandoRope.transform.localScale -= new Vector3 (0 , ropeDropPickSpeed , 0);
				WingsRotation();
				transform.position = Vector3.Lerp (transform.position,metaData.endAirbase.transform.position,  (Time.deltaTime / Vector3.Distance (transform.position ,metaData.endAirbase.transform.position ))  * metaData.Speed / 2);
				transform.rotation = Quaternion.Slerp (transform.rotation,landRotation,Time.deltaTime);
				if (transform.position == metaData.endAirbase.position )
				{
					currentState = HeliState.None;
					gameObject.SetActive (false);
				}
				break;
				
			}
			
			yield return null;
			StopCoroutine ("SoldierController");
			if (!currentState.Equals(HeliState.None))
			{
				StopCoroutine ("SoldierController");
				StartCoroutine (SoldierController());
			}
			
		}
		
		bool RayCastHit ()
		{
			
			// Casts along the aircraft's own down axis, up to hitDistance, against hitMask layers
			// only.
			ray = new Ray (transform.position, - transform.up);
			if (Physics.Raycast (ray, out hit, hitDistance, hitMask))
			{
				return true;
			}
			return false;
		}
		
		
		void WingsRotation ()
		{
			for (int i = 0; i < wing.Count; i++)
			{
				if (wing[i].wingTransform != null)
				{
					wing[i].wingTransform.Rotate (wing[i].rotation * Time.deltaTime);
				}
			}
		}
	}
}
