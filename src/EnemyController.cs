/*
 * Drives a melee enemy that chases the player on a NavMesh once alerted, punches when close, and
 * dies after enough damage. Start finds the object tagged "Player" as the target, sets the agent
 * speed and the trigger sphere radius, and plays a random alert clip. When the player enters that
 * sphere, isAlert is set, and Update then re-paths and switches between running and the "Hook"
 * attack. Damage lowers health, and Update redraws the bar from it each frame. A lethal hit plays
 * the death state, reports the kill once and destroys the object three seconds later.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
public class EnemyController : MonoBehaviour {
    public float dist;
    public float speed = 4f;
    NavMeshAgent agent;
    public Transform Target;
    [HideInInspector]
    public Animator animator;
    public bool gameover;
    public BoxCollider leftHandCol;
    public BoxCollider rightHandCol;
    int levelMode;
    public bool isAlert;
    public AudioClip DeadSound;
    public float enemy_health = 100f;
    public AudioClip[] hitSounds;
    public AudioClip[] AlertAnnouncings;
    public AudioSource AudioManager ;
    public Image HealthBar;
    public GameObject DeadEffect;

    [HideInInspector]
    public int myIndex;

    public bool Enemydie;
    public bool isDead;
    /// <summary>
    /// Set in the lethal branch of Damage; nothing else reads it.
    /// </summary>
    bool killcount;

    /// <summary>
    /// Last destination handed to the agent; Update compares it with the target to see if the
    /// player has moved.
    /// </summary>
    Vector3 PlayerPos = Vector3.zero;
    Vector3 restPostion = new Vector3(0f, 0f, 0f);

    void Start()
    {
        Enemydie = true;
        Target =  GameObject.FindGameObjectWithTag("Player").transform;
        // Health maps onto a 0 to 1 fill, e.g. 100 gives 1.0 and 35 gives 0.35.
        HealthBar.fillAmount = enemy_health / 100f;
        agent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
        gameover = false;
        speed = 4f;
        agent.speed = speed;
        if (isAlert)
            GetComponent<SphereCollider>().radius = 16f;
        else
            GetComponent<SphereCollider>().radius = 16f;

        AudioManager = GetComponent<AudioSource>();
        if (AudioManager)
        {
            // The int overload of Random.Range excludes its upper bound, so the index runs from 0
            // to Length - 1 and every clip can be picked.
            AudioManager.PlayOneShot(AlertAnnouncings[UnityEngine.Random.Range(0, AlertAnnouncings.Length)]);
        }

    }
    public void RightHandPunchEnable()
    {
        rightHandCol.enabled = true;
    }
    public void RightHandPunchDisable()
    {
        rightHandCol.enabled = false;
    }
    public void LeftHandPunchEnable()
    {
        leftHandCol.enabled = true;
    }
    public void LeftHandPunchDisable()
    {
        leftHandCol.enabled = false;
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            isAlert = true;
            Set_Destination();
            speed = 5f;
            print("player enter inner");
        }
    }
    void Update()
    {
        HealthBar.fillAmount = enemy_health / 100f;
        if (isDead == false && isAlert)
        {
            

            // Re-paths only when the player's position differs from the last destination, not on
            // every frame.
            if (PlayerPos != Target.position )
            {
                Set_Destination();
            }
            // Within 1.5 units of the destination the agent halts, and the enemy faces the player
            // and triggers the punch animation.
            if (agent.remainingDistance < 1.5f )
            {
                StopAll();
                animator.SetTrigger("Hook");
                transform.LookAt(Target);
            }
            else
            {
                agent.Resume();
                animator.SetInteger("Enemy", 1);
            }
        }
    }
    void ResetEnemiesValue()
    {
        enemy_health = 100f;
    }
    public void Set_Destination()
    {

        animator.SetInteger("Enemy", 1);
        PlayerPos = Target.position;
        agent.SetDestination(Target.position);
    }
    void StopAll()
    {
        agent.Stop();
        animator.SetInteger("Enemy", 0);
    }
    public void Damage(float dmg)
    {
        print("Enemy damage:" + dmg);
        enemy_health -= dmg;
        
        // Overshoot still counts as death, e.g. 30 health hit for 50 becomes -20.
        if (enemy_health <= 0)
        {

            HealthBar.transform.parent.gameObject.SetActive(false);
            isDead = true;
            agent.Stop();
            animator.SetInteger("Enemy", 4);
            if (!killcount)
            {
                
                killcount = true;
                
            }
            Debug.Log ( "Enemy deathcount");
            // Damage can still be called during the 3 second delay before destruction; Enemydie
            // starts true in Start, so the sound, effect and EnemyKilled report happen on the
            // first lethal hit only.
            if (Enemydie)
            {
                if (AudioManager)
                {
                    AudioManager.PlayOneShot(DeadSound);
                }
                DeadEffect.SetActive(true);
                FPSWeapons.GameController.Instance.currentMissionHandler.EnemyKilled();
                Enemydie = false;
            }
            Destroy(gameObject, 3f);
        }
        else
        {
            animator.SetTrigger("GangsterHit");
            if (AudioManager)
            {
                AudioManager.PlayOneShot(hitSounds[UnityEngine.Random.Range(0, hitSounds.Length)]);
            }
        }
       
    }
}
