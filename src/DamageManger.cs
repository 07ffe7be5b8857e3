using UnityEngine;

public class DamageManger : MonoBehaviour {
	public float dmgAmount;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    /// <summary>
    /// A contact with the player hurts it by dmgAmount.
    /// </summary>
    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag.Equals("Player"))
        {
            FPSWeapons.GameController.Instance.playerController.SetHealth(-dmgAmount);
        }
    }
}
