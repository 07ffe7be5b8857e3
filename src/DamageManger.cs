using UnityEngine;

public class DamageManger : MonoBehaviour {
	float dmgAmount;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    /// <summary>
    /// Only the player tag is tested here, and this handler does nothing on contact.
    /// </summary>
    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag.Equals("Player"))
        {
        }
    }
}
