/*
 * Every test starts in the gameplay scene, because its constructor first clicks the menu's level
 * load and lets a tenth of a second pass. Each fact then drives the game through scripted Run
 * steps, click, move and wait, inherited from Session. It reads the results back through the
 * game's singletons (GameController, PoolingManager, MainMenuController) and Session helpers, and
 * checks them with xUnit asserts. The order of the steps matters: a wait lets frames pass so
 * coroutines, movement and collisions catch up before the next step or assert.
 */
using System.Linq;
using FPSWeapons;
using UnityEngine;
using Xunit;
using MissionType = FPSWeapons.MissionHandler.MissionType;

/// <summary>The gameplay (scene 1) reached from the menu, then the rules it rests on.</summary>
public class GameplayTests : Session
{
	/// <summary>
	/// xUnit builds a new instance for each Fact, so this load from the menu runs again before
	/// every test.
	/// </summary>
	public GameplayTests() => Run("click MainMenu OnLoadLevel", "wait 0.1");

	/// <summary>
	/// Read through GameController.Instance on each use, so after a replay or reload it reaches the
	/// player and mission handler then current.
	/// </summary>
	static PlayerController Player => GameController.Instance.playerController;
	static MissionHandler Missions => GameController.Instance.currentMissionHandler;
	/// <summary>
	/// Matches the exact name, so spawned copies are counted as "Bomb(Clone)" or "Commando(Clone)",
	/// and objects gone from the live set no longer count.
	/// </summary>
	static int Count(string name) => Engine.Live.Count(g => g.name == name);

	[Fact]
	public void EnemyAlertsChasesAndHooksWithinReach()
	{
		var enemy = Get<EnemyController>("Enemy1");
		Run("wait 0.5");
		Assert.False(enemy.isAlert);
		// Moving the player 10 units down z alerts Enemy1 within half a second, and by then it has
		// moved past z = -1 toward the player.
		Run("move Player 0 0 -10", "wait 0.5");
		Assert.True(enemy.isAlert);
		Assert.True(enemy.transform.position.z < -1);
		Assert.False(enemy.animator.GetBool("Hook"));
		Run("wait 3");
		Assert.True(enemy.animator.GetBool("Hook"));
		// After 3 more seconds the enemy has reached hooking range and holds about 1.4 to 1.5
		// units from the player; it keeps that range after the player moves 8 along x.
		Assert.InRange(Vector3.Distance(enemy.transform.position, Obj("Player").transform.position), 1.4f, 1.5f);
		Run("move Player 8 0 -10", "wait 3");
		Assert.InRange(Vector3.Distance(enemy.transform.position, Obj("Player").transform.position), 1.4f, 1.5f);
		Assert.False(Get<EnemyController>("Enemy2").isAlert);
	}

	[Fact]
	public void EnemyDamageAndDeathCountOneKill()
	{
		var enemy = Get<EnemyController>("Enemy1");
		Run("click Enemy1 Damage 40", "wait 0.1");
		// 40 damage leaves a fill of 0.6, which is 1 - 40/100 for a 100-point bar; the next 70 and
		// 10 bring the total past 100.
		Assert.Equal(0.6f, enemy.HealthBar.fillAmount, 3);
		Assert.True(enemy.animator.GetBool("GangsterHit"));
		Run("click Enemy1 Damage 70", "click Enemy1 Damage 10");
		Assert.True(enemy.isDead && enemy.DeadEffect.activeSelf);
		Assert.Equal(4, enemy.animator.GetInteger("Enemy"));
		Assert.Equal(MissionType.KillEnemies, Missions.currentMissionType);
		// The dead enemy is gone after 3.1 seconds. The mission moves on from KillEnemies only
		// once Enemy2 dies as well.
		Run("wait 3.1");
		Assert.Equal(0, Count("Enemy1"));
		Run("click Enemy2 Damage 100");
		Assert.Equal(MissionType.PickHealth, Missions.currentMissionType);
	}

	[Fact]
	public void PunchHurtsThePlayerUnlessShielded()
	{
		// After 3 seconds beside the player, one enabled punch takes the player's health from 100
		// to 75.
		Run("move Player 0 0 -10", "wait 3", "click Enemy1 RightHandPunchEnable", "wait 0.1");
		Assert.Equal(75, Player.getHealth());
		// The punch is turned off and on again so that it can land a second time. With the shield
		// applied, that second punch leaves health at 75.
		Run("click ShieldPickUp Picked", "click ShieldItem ApplyArmourShield", "click Enemy1 RightHandPunchDisable", "wait 0.1", "click Enemy1 RightHandPunchEnable", "wait 0.1");
		Assert.Equal(75, Player.getHealth());
	}

	[Fact]
	public void ShieldLastsItsSeconds()
	{
		// Damage is still blocked at 29 seconds but lands after 30.1, so the shield ends between
		// the two, which fits a 30-second shield.
		Run("click ShieldPickUp Picked", "click ShieldItem ApplyArmourShield", "wait 29", "click Player SetHealth -10");
		Assert.Equal(100, Player.getHealth());
		Run("wait 1.1", "click Player SetHealth -10");
		Assert.Equal(90, Player.getHealth());
	}

	[Fact]
	public void MissionFailedPausesThenHomeOrReplay()
	{
		// Losing all 100 points of health shows the failure screen with its message and sets
		// timeScale to 0; replay restores timeScale 1 and full health.
		Run("click Player SetHealth -100");
		Assert.True(Shown("GameFailed"));
		Assert.Equal("Mission Failed", Text("Message"));
		Assert.Equal(0, Time.timeScale);
		Run("click GameFailed OnReplayButtonClick", "wait 0.1");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(100, Player.getHealth());
		Run("click Player SetHealth -100", "click GameFailed OnHomeButtonClick", "wait 0.1");
		Assert.True(MainMenuController.Instance);
	}

	[Fact]
	public void PickupFillsTheInventoryFliesItsIconAndShrinksIntoThePool()
	{
		// ShowPickUp picks the shotgun as this pickup's item and shows its model. Picking it fills
		// the inventory text and flies the shotgun icon.
		Run("click WeaponPickUp ShowPickUp Shotgun");
		Assert.Equal(InventoryType.Shotgun, Get<ExtraPickUp>("WeaponPickUp").currentPickUp.type);
		Assert.True(Shown("ShotgunModel"));
		Run("click WeaponPickUp Picked", "wait 0.1");
		Assert.Equal("Shotgun", Text("ShotgunText"));
		Assert.True(Shown("ShotgunItem") && Shown("PickUpIcon"));
		Assert.Equal("ShotgunIcon", Get<UnityEngine.UI.Image>("PickUpIcon").sprite.name);
		// Half a second later the pickup and its icon are hidden, and the pickup sits under
		// PoolingManager again.
		Run("wait 0.5");
		Assert.False(Shown("WeaponPickUp") || Shown("PickUpIcon"));
		Assert.Equal("PoolingManager", Obj("WeaponPickUp").transform.parent.name);
	}

	[Fact]
	public void InventoryHealsUpToFullSwitchesWeaponsAndAnimates()
	{
		// This is set before level 1 reloads, so the inventory shows the rifle while the sniper
		// stays hidden.
		PlayerPrefs.SetInt("Rifle", 1);
		Run("click UIController LoadLevel 1", "wait 0.1");
		Assert.True(Shown("RifleItem"));
		Assert.False(Shown("SniperItem"));
		// The inventory is put under a moved parent and InventoryStart is placed elsewhere, so the
		// final check compares world positions, not local ones.
		Transform hud = new GameObject("Hud").transform;
		hud.position = new Vector3(3.3f, 3.3f, 0);
		Obj("Inventory").transform.SetParent(hud);
		Obj("InventoryStart").transform.position = new Vector3(0.3f, 0.3f, 0);
		// Health goes 100 - 30 = 70. The 50-point pack (see the next test) fills it to 100 and
		// leaves 120 - 100 = 20, shown as "+20".
		Run("click Player SetHealth -30", "click HealthPickUp Picked", "click HealthItem AddPlayerHealth");
		Assert.Equal(100, Player.getHealth());
		Assert.Equal("Health :+20", Text("HealthText"));
		Run("wait 0.3");
		Assert.False(Shown("Inventory"));
		Run("click Inventory PlayAnimation", "wait 0.3");
		Assert.True(Shown("Inventory"));
		Assert.Equal(Obj("InventoryEnd").transform.position, Obj("Inventory").transform.position);
		Run("click RifleItem ChangeWeapon");
		Assert.True(Shown("RifleWeapon"));
		Assert.False(Shown("PistolWeapon"));
		// The shotgun is picked twice. After one change of weapon the item is still shown, and
		// after the second it is gone.
		Run("click WeaponPickUp ShowPickUp Shotgun", "click WeaponPickUp Picked", "click WeaponPickUp Picked", "click ShotgunItem ChangeWeapon");
		Assert.True(Shown("ShotgunItem"));
		Run("click ShotgunItem ChangeWeapon");
		Assert.False(Shown("ShotgunItem"));
	}

	[Fact]
	public void HealthPackSmallerThanTheRoomIsUsedUp()
	{
		// Health goes 100 - 60 = 40, and the pack adds its 50 to reach 90; nothing is left over,
		// so the item hides.
		Run("click Player SetHealth -60", "click HealthPickUp Picked", "click HealthItem AddPlayerHealth");
		Assert.Equal(90, Player.getHealth());
		Assert.False(Shown("HealthItem"));
	}

	[Fact]
	public void FinishingTheObjectivesUnlocksTheNextMissionAndOpensMissionSelect()
	{
		// Clearing every objective writes 2 as the unlocked mission at once. Mission select opens
		// 1.1 seconds later with Mission2 titled "Level 2".
		Run("click Enemy1 Damage 100", "click Enemy2 Damage 100", "click HealthPickUp Picked", "click ShieldPickUp Picked", "click WeaponPickUp Picked", "wait 0.1");
		Assert.Equal(2, PlayerPrefs.GetInt("UnlockedMission"));
		Run("wait 1.1");
		Assert.True(Shown("MissionScreen"));
		Assert.Equal("Level 2", Child("Mission2", "Title").GetComponent<UnityEngine.UI.Text>().text);
	}

	[Fact]
	public void EachPickupMovesOnlyItsOwnObjectiveAndUnlockingNeverLowers()
	{
		// The objectives must go in order: kill enemies, then health, then shield, then weapon.
		// Picking any other item earlier leaves the current objective unchanged.
		PlayerPrefs.SetInt("UnlockedMission", 5);
		Run("click HealthPickUp Picked", "click Enemy1 Damage 100", "click Enemy2 Damage 100", "click ShieldPickUp Picked", "click WeaponPickUp Picked");
		Assert.Equal(MissionType.PickHealth, Missions.currentMissionType);
		Run("click HealthPickUp Picked", "click WeaponPickUp Picked");
		Assert.Equal(MissionType.PickShield, Missions.currentMissionType);
		Run("click ShieldPickUp Picked", "click HealthPickUp Picked");
		Assert.Equal(MissionType.PickWeapon, Missions.currentMissionType);
		// The stored 5 stays 5 because it is above the mission just finished, and finishing
		// returns to the main menu.
		Run("click WeaponPickUp Picked", "wait 0.1");
		Assert.Equal(5, PlayerPrefs.GetInt("UnlockedMission"));
		Assert.True(MainMenuController.Instance);
	}

	[Fact]
	public void BomberDropsOneBombAndLands()
	{
		var bomber = Get<AircraftController>("Bomber");
		// No bomb exists by 2.5 seconds while the bomber flies. Exactly one exists by 3.5 seconds,
		// moving at 15 along z.
		Run("click Bomber Attack", "wait 2.5");
		Assert.Equal(HeliState.Fly, bomber.currentState);
		Assert.Equal(0, Count("Bomb(Clone)"));
		Run("wait 1");
		Assert.Equal(1, Count("Bomb(Clone)"));
		Assert.Equal(15, Obj("Bomb(Clone)").GetComponent<Rigidbody>().velocity.z);
		// By 7.5 seconds the bomber is hidden at BomberEnd's position, and it has still dropped
		// only one bomb.
		Run("wait 4");
		Assert.False(Shown("Bomber"));
		Assert.Equal(Obj("BomberEnd").transform.position, bomber.transform.position);
		Assert.Equal(1, Count("Bomb(Clone)"));
	}

	[Fact]
	public void HelicopterDropsItsSoldiersOnceTheRopeMeetsTheGround()
	{
		Run("click Helicopter Attack", "wait 3");
		Assert.Equal(0, Count("Commando(Clone)"));
		// The first soldier appears only once the rope has grown to about 4 units. A second
		// follows 1.5 seconds later, and no more come after the helicopter hides.
		Run("wait 1.5");
		Assert.True(Obj("Rope").transform.localScale.y >= 3.9f);
		Assert.Equal(1, Count("Commando(Clone)"));
		Run("wait 1.5");
		Assert.Equal(2, Count("Commando(Clone)"));
		Run("wait 10");
		Assert.False(Shown("Helicopter"));
		Assert.Equal(2, Count("Commando(Clone)"));
	}

	[Fact]
	public void CommandoFallsWithItsAIOffAndLandsWithItOn()
	{
		GameObject commando = PoolingManager.Instance.getPoolPrefab(PoolObjectType.SpecialEnemy, new Vector3(0, 3, 0), Quaternion.identity);
		commando.SetActive(true);
		// While the commando falls from y = 3, its AI and agent are off. Within 1.6 seconds it is
		// grounded near y = 0 with its AI on again.
		Run("wait 0.1");
		Assert.False(commando.GetComponent<UltimateAIPack.UltimateAI>().enabled);
		Assert.False(commando.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled);
		Run("wait 1.5");
		Assert.True(commando.GetComponent<UltimateAIPack.UltimateAI>().enabled);
		Assert.True(commando.GetComponent<Animator>().GetBool("IsGrounded"));
		Assert.InRange(commando.transform.position.y, 0, 0.5f);
	}

	[Fact]
	public void PoolReusesAFreeCopyAndMakesItsOwnWhenNoneIsFree()
	{
		GameObject first = PoolingManager.Instance.getPoolPrefab(PoolObjectType.SpecialEnemy, Vector3.zero, Quaternion.identity);
		Assert.Same(first, PoolingManager.Instance.getPoolPrefab(PoolObjectType.SpecialEnemy, Vector3.one, Quaternion.identity));
		// An inactive copy is handed out again; once that copy is active, the next request gets a
		// different one, whose AI is linked into its SpecialEnemy data.
		first.SetActive(true);
		GameObject second = PoolingManager.Instance.getPoolPrefab(PoolObjectType.SpecialEnemy, Vector3.one, Quaternion.identity);
		Assert.NotSame(first, second);
		Assert.Same(second.GetComponent<UltimateAIPack.UltimateAI>(), second.GetComponent<SpecialEnemy>().metaData.ultimationAI);
	}
}
