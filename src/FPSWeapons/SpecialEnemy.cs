/*
 * Lands a pooled soldier dropped from an aircraft and then hands it to its AI. Each enable resets
 * the state to Start and starts the Commando coroutine. That coroutine turns off the agent, health
 * and AI components, plays a falling layer and moves the body down until a short raycast finds
 * ground. On landing it turns those components back on and fades the layer out 0.2 seconds later.
 * Like the aircraft, it runs one state per frame and starts itself again until it reaches End.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FPSWeapons
{
	public class SpecialEnemy : MonoBehaviour
	{
		[System.Serializable]
		public class MetaData
		{
			[HideInInspector]
			public UnityEngine.AI.NavMeshAgent agent;
			[HideInInspector]
			public Animator anim;
			public LayerMask hitMask;
			[Range(1,20)]
			public float fallingSpeed = 3.0f;
			[Range(1,10)]
			public int animatorLayerIndex = 4;
			
			[Header ("Extra Components ")]
			public UltimateAIPack.UltimateAI ultimationAI;
			public UltimateAIPack.UltimateMotor ultimateMotor;
			public ThirdPersonCover.CharacterHealth health;
		}
		
		private enum CommandoState
		{
			Start,
			Fall,
			Land,
			End
		}
		[Header("Commando")]
		public MetaData metaData;
		CommandoState commandoState ;
		
		RaycastHit hit;
		Ray ray ;
		
		void OnEnable ()
		{
			
			// Components are looked up once; the animator is cached along with the agent.
			if (!metaData.agent)
			{
				metaData.agent = gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>();
				metaData.anim = gameObject.GetComponent<Animator>();
			}
			
			// Pooled objects are enabled again and again, so the landing sequence restarts each
			// time.
			commandoState =  CommandoState.Start;
			StopCoroutine (Commando());
			StartCoroutine (Commando());
		}
		
		void ExtraCommponents(bool isTrue)
		{
			
			// With the agent and AI off, the Translate calls while falling are the only thing
			// moving the body.
			metaData.agent.enabled = isTrue;
			metaData.health.enabled = isTrue;
			metaData.ultimationAI.enabled = isTrue;
			metaData.ultimateMotor.enabled = isTrue;
		}
		
		IEnumerator Commando()
		{
			
			switch (commandoState)
			{
				case CommandoState.Start :
				ExtraCommponents(false);
				metaData.anim.SetLayerWeight (metaData.animatorLayerIndex,1);
				metaData.anim.SetBool ("IsGrounded",false);
				commandoState =  CommandoState.Fall;
				break ;
				
				case CommandoState.Fall :
				
				// Moves down in local space at fallingSpeed units per second, e.g. about 0.05
				// units per frame at 3 units per second and 60 frames per second.
				transform.Translate (Vector3.down * Time.deltaTime * metaData.fallingSpeed);
				ray = new Ray(transform.position, -transform.up);
				// A 0.5 unit ray against hitMask layers decides when the soldier has reached the
				// ground.
				if (Physics.Raycast (ray, out hit, .5f, metaData.hitMask) && hit.collider)
				{
					Debug.DrawLine(transform.position,hit.point, Color.blue, 1);
					commandoState = CommandoState.Land ;
				}
				
				break;
				
				case CommandoState.Land :
				metaData.anim.SetBool ("IsGrounded" ,true);
				ExtraCommponents(true);
				// The wait inside the switch holds the falling layer for 0.2 seconds after
				// grounding before its weight drops to 0.
				yield return new WaitForSeconds (.2f);
				metaData.anim.SetLayerWeight (metaData.animatorLayerIndex,0);
				commandoState = CommandoState.End ;
				break;
				
				case CommandoState.End :
				
				break;
				
			}
			
			// Each run waits one frame and starts a fresh coroutine, which moves the soldier one
			// step per frame until End.
			yield return null;
			
			StopCoroutine ("Commando");
			if (!commandoState.Equals(CommandoState.End))
			{
				StopCoroutine ("Commando");
				StartCoroutine (Commando());
			}
		}
	}
}
