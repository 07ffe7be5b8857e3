/*
 * Shows the menu player's chosen weapon. ActiveGun hides every weapon model in both the player and
 * store views, fires the Animator's Equip trigger, waits equipTime seconds and then shows each
 * entry whose Type matches currentWeapon. OnEnable repeats this for the stored weapon each time
 * the object is enabled. NextWeapon and PreviousWeapon only show a neighbouring store model at a
 * marker position and leave currentWeapon unchanged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FPSWeapons;

public class MenuPlayer : MonoBehaviour
{
    /// <summary>
    /// Holds one weapon's models. Entries that share a Type are shown together.
    /// </summary>
    [System.Serializable]
    private class Weapons
    {
        [SerializeField]
        private string name;
        public InventoryType Type;
        public GameObject PlayerObject;
        public GameObject StoreObject;

    }
    [SerializeField]
    private List<Weapons> weapons;

    [SerializeField]
    private Transform nextWeaponTransform;
    [SerializeField]
    private Transform prevWeaponTransform;


    private Animator anim;
  
    [SerializeField]
    private InventoryType currentWeapon;

    [Range(0, 5)]
    [SerializeField]
    private float equipTime=1;

    private void OnEnable()
    {
        if (!anim)
        {
            anim = GetComponent<Animator>();
        }
        ActiveGun(currentWeapon);
    }

    public void ActiveGun(InventoryType type)
    {
        currentWeapon = type;

        // A running equip is stopped, so only the latest call shows its weapon after equipTime.
        StopAllCoroutines();
        StartCoroutine(ActiveGun());
    }

    IEnumerator ActiveGun()
    {
        for (int i = 0; i < weapons.Count; i++)
        {
            // Everything is hidden before the wait, so no weapon is visible while the equip
            // animation plays.
            if (weapons[i].PlayerObject && weapons[i].PlayerObject.activeInHierarchy)
            {
                weapons[i].PlayerObject.SetActive(false);
            }
            if (weapons[i].StoreObject && weapons[i].StoreObject.activeInHierarchy)
            {
                weapons[i].StoreObject.SetActive(false);
            }
        }

        anim.SetTrigger("Equip");
        yield return new WaitForSeconds(equipTime);

        for (int i = 0; i < weapons.Count; i++)
        {
            if (weapons[i].Type.Equals(currentWeapon))
            {

                if (weapons[i].PlayerObject)
                {
                    weapons[i].PlayerObject.SetActive(true);
                }
                if (weapons[i].StoreObject)
                {
                    weapons[i].StoreObject.SetActive(true);
                }
              
            }
        }
        StopCoroutine(ActiveGun());

    }

   
   
    private void NextWeapon() {

        
        // The index is the enum's hash code, which for an int-based enum is its numeric value, so
        // weapons must be listed in enum order. Example: value 2 with three weapons gives 3, which
        // wraps to 0.
        int index = currentWeapon.GetHashCode();
        index++;
        
        print("Index next:" + index);
        if (index >= weapons.Count)
        {
            // Going past the last entry wraps to the first.
            index = 0 ;
        }

        if (weapons[index].StoreObject) {
            weapons[index].StoreObject.SetActive(true);
            weapons[index].StoreObject.transform.position = nextWeaponTransform.position ;
        }
      
    }

    private void PreviousWeapon()
    {
        
        int index = currentWeapon.GetHashCode();
        index--;
        print("Index :" + index);
        // Below 0 wraps to the last entry. Example: value 0 with four weapons shows entry 3.
        if (index< 0)
        {
            index = weapons.Count - 1;
        }

        if (weapons[index].StoreObject)
        {
            weapons[index].StoreObject.SetActive(true);
            weapons[index].StoreObject.transform.position = prevWeaponTransform.position;
        }
      
    }
}
