// The start's scene builders: each makes a scene's objects and sets their fields, private
// [SerializeField] ones by reflection as Unity's loader does, and nothing else.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using FPSWeapons;
using Generic;
using SelnoRel;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Builds each scene in code and sets every field by its name as a string, so renaming a field in a
/// script needs the same rename here.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Layer 8 is both the ground's layer and the only bit in every hit mask below: 1 &lt;&lt; 8 is
	/// 256.
	/// </summary>
	const int GroundLayer = 8;
	/// <summary>
	/// This order sets the store cards, their prices and stat rows in Menu, and the weapon objects
	/// UIController.weapons holds in Gameplay. Index 0 is the default, free weapon.
	/// </summary>
	static readonly InventoryType[] Weapons = { InventoryType.Pistol, InventoryType.Rifle, InventoryType.Shotgun, InventoryType.Sniper };

	/// <summary>Scene 0, the main menu.</summary>
	public static void Menu()
	{
		var canvas = Obj("Canvas");
		// Indexes into this array are used below: 2 missions, 3 store, 4 loading, 6 settings. Only
		// index 1 starts active.
		string[] names = { "ExitScreen", "MenuScreen", "MissionScreen", "StoreScreen", "LoadingScreen", "Screen5", "SettingsScreen" };
		GameObject[] screens = names.Select((n, i) => Obj(n, canvas, i == 1)).ToArray();
		screens[4].AddComponent<LoadingO>();
		// Left inactive, so what hangs under it stays out of the active hierarchy as a template.
		var prefabs = Obj("Prefabs", null, false);
		Set(Obj("MainMenu").AddComponent<MainMenuController>(),
			"screens", screens,
			"moregames", Obj("MoreGames", canvas, false),
			"soundSlider", Obj("SoundSlider", screens[6]).AddComponent<Slider>(),
			"musicSlider", Obj("MusicSlider", screens[6]).AddComponent<Slider>(),
			"infoPanel", Component<Animator>("InfoPanel", canvas).gameObject,
			"cashText", Label("CashText", canvas),
			"goldText", Label("GoldText", canvas),
			"consentDialog", Component<DialogBox>("ConsentDialog", prefabs),
			"CanvasObj", canvas,
			"unlockAll", false);

		var sound = Obj("SoundController");
		Set(sound.AddComponent<SoundController>(),
			"sounds", new[] { New(typeof(SoundController.Sound), "type", SoundController.SoundType.Click, "clip", Clip("click")),
				New(typeof(SoundController.Sound), "type", SoundController.SoundType.MainMenu, "clip", Clip("menu_music")) },
			"soundSource", sound.AddComponent<AudioSource>(),
			"musicSource", sound.AddComponent<AudioSource>());
		var fader = Obj("ScreenFader", canvas);
		Set(fader.AddComponent<ScreenFader>(), "fadeImage", Component<Image>("Fade", fader, false));

		var missions = Obj("Missions", screens[2]);
		var selection = missions.AddComponent<MissionSelection>();
		var popUp = Obj("MissionPopUp", missions, false);
		var details = new MissionDetail[15];
		// i runs from 1 to 15 because "no" and the object names are 1-based.
		for (int i = 1; i <= details.Length; i++)
		{
			// Five to a row, 350 apart from x -700, with rows 300 apart from y 300. Mission7 has
			// i-1 = 6, which gives column 1 at x -350 and row 1 at y 0. Mission15 sits at (700,
			// -300).
			var mission = Obj("Mission" + i, missions, true, new Vector3(-700 + (i - 1) % 5 * 350, 300 - (i - 1) / 5 * 300, 0));
			details[i - 1] = Set(mission.AddComponent<MissionDetail>(), "no", i, "titleText", Label("Title", mission),
				"missionSelection", selection, "bgSprite", new Sprite { name = "Mission" + i + "Background" });
		}
		Set(selection, "missions", details,
			"missionPopUp", New(typeof(MissionSelection.MissionPopUp), "PopUp", popUp,
				"titleText", Label("PopUpTitle", popUp), "cashText", Label("PopUpCash", popUp), "goldText", Label("PopUpGold", popUp),
				"timeText", Label("PopUpTime", popUp), "bgImage", Component<Image>("PopUpBackground", popUp), "playButton", Obj("PlayButton", popUp)));

		// One row per entry of Weapons and one column per name in stat, so the Sniper's damage is
		// 95 and its zoom 80.
		int[][] stats = { new[] { 30, 40, 50, 20, 0, 30 }, new[] { 45, 70, 60, 60, 10, 60 }, new[] { 80, 20, 30, 15, 0, 20 }, new[] { 95, 10, 90, 10, 80, 100 } };
		for (int w = 0; w < Weapons.Length; w++)
		{
			var card = Obj("Card" + Weapons[w], screens[3]);
			string[] stat = { "damage", "fireRate", "accuracy", "ammo", "zoom", "range" };
			// Prices grow with the index: 0, 500, 1000 and 1500 cash, and 0 to 30 gold.
			var detail = Set(card.AddComponent<WeaponDetail>(), "type", Weapons[w], "price", 500 * w, "goldPrice", 10 * w, "isDefault", w == 0,
				"nameText", Label("Name", card), "priceText", Label("Price", card));
			for (int s = 0; s < stat.Length; s++)
				Set(detail, stat[s], stats[w][s], stat[s] + "Filler", Component<Image>(stat[s] + "Filler", Obj("Bar", Obj(stat[s] + "Row", card))));
		}

		var player = Obj("MenuPlayer");
		player.AddComponent<Animator>();
		// The entry type is private to MenuPlayer, so it is fetched by name. New can still build
		// it because it allows non-public constructors.
		Type weaponEntry = typeof(MenuPlayer).GetNestedType("Weapons", BindingFlags.NonPublic);
		Set(player.AddComponent<MenuPlayer>(),
			"weapons", Weapons.Select(t => New(weaponEntry, "name", t.ToString(), "Type", t, "PlayerObject", Obj(t + "Player", player), "StoreObject", Obj(t + "Store", player))).ToArray(),
			"nextWeaponTransform", Obj("NextWeapon", player, true, new Vector3(3, 0, 0)).transform,
			"prevWeaponTransform", Obj("PreviousWeapon", player, true, new Vector3(-3, 0, 0)).transform,
			"currentWeapon", InventoryType.Pistol,
			"equipTime", 1f);
	}

	/// <summary>Scene 1, the gameplay.</summary>
	public static void Gameplay()
	{
		var game = Obj("GameController").AddComponent<GameController>();
		// The missions go in as object[]. Fit rebuilds them as the field's own array or list,
		// unboxing each value.
		game.currentMissionHandler = Set(Obj("MissionHandler").AddComponent<MissionHandler>(),
			"missions", new object[] { MissionHandler.MissionType.KillEnemies, MissionHandler.MissionType.PickHealth, MissionHandler.MissionType.PickShield, MissionHandler.MissionType.PickWeapon },
			"enemiesToKill", 2);

		var failed = Obj("GameFailed", null, false);
		Set(failed.AddComponent<GameFailed>(), "msgText", Label("Message", failed));
		var player = Obj("Player", null, true, new Vector3(0, 0, -40));
		player.tag = "Player";
		game.playerController = Set(player.AddComponent<PlayerController>(), "gameFailed", failed.GetComponent<GameFailed>());
		// Height 2 around center y 1 spans y 0 to 2, so the capsule stands on the ground's top
		// face at y 0.
		Set(player.AddComponent<CapsuleCollider>(), "center", new Vector3(0, 1, 0));

		var ui = Obj("UIController");
		game.uiController = Set(ui.AddComponent<UIController>(),
			"weapons", Weapons.Select(t => Obj(t + "Weapon", player, t == InventoryType.Pistol)).ToArray(),
			"iconImage", Component<Image>("PickUpIcon", ui, false),
			"icons", Enum.GetValues(typeof(InventoryType)).Cast<object>().Select(t => new Sprite { name = t + "Icon" }).ToArray());

		// Center y -0.5 with height 1 puts the top face at y 0.
		var ground = Obj("Ground", null, true, new Vector3(0, -0.5f, 0));
		ground.layer = GroundLayer;
		Set(ground.AddComponent<BoxCollider>(), "size", new Vector3(400, 1, 400));

		Enemy("Enemy1", new Vector3(0, 0, 0));
		Enemy("Enemy2", new Vector3(30, 0, 0));

		var prefabs = Obj("Prefabs", null, false);
		// The bomb template sits under the inactive Prefabs.
		var bomb = Obj("Bomb", prefabs);
		bomb.AddComponent<Rigidbody>();
		var bomber = Obj("Bomber", null, true, new Vector3(-60, 15, 10));
		Set(bomber.AddComponent<AircraftController>(), "type", AircraftType.Plane, "bombPrefab", bomb,
			"bombDropPoint", Obj("BombDropPoint", bomber, true, Vector3.down).transform,
			"wing", new[] { New(typeof(AircraftController.Wings), "wingTransform", Obj("Propeller", bomber).transform, "rotation", new Vector3(0, 0, 720)) },
			"metaData", New(typeof(CurrentAirCraft), "weapon", AircraftWeapons.BOMBER, "Speed", 20f,
				"startAirbase", Point("BomberStart", -60, 15, 10), "endAirbase", Point("BomberEnd", 60, 15, 10), "attackTransform", Point("BomberTarget", 0, 0, 10)));

		var heli = Obj("Helicopter", null, true, new Vector3(-40, 8, 30));
		var rope = Obj("Rope", heli, true, Vector3.down);
		// Starts with zero height in y.
		rope.transform.localScale = new Vector3(1, 0, 1);
		// A hitMask of 256 meets only the Ground layer.
		Set(heli.AddComponent<AircraftController>(), "type", AircraftType.Helicopter, "commandoRope", rope.transform, "hitMask", (LayerMask)(1 << GroundLayer), "waitTime", 1f,
			"wing", new[] { New(typeof(AircraftController.Wings), "wingTransform", Obj("Rotor", heli).transform, "rotation", new Vector3(0, 720, 0)) },
			"metaData", New(typeof(CurrentAirCraft), "weapon", AircraftWeapons.Soldiers, "Speed", 10f, "maxSoldier", 2,
				"startAirbase", Point("HeliStart", -40, 8, 30), "endAirbase", Point("HeliEnd", 40, 8, 30), "attackTransform", Point("HeliTarget", 0, 2, 30)));

		var pool = Obj("PoolingManager");
		// Inactive template for the pool's SpecialEnemy entries. Its metaData points at components
		// on the commando itself.
		var commando = Obj("Commando", pool, false);
		commando.AddComponent<NavMeshAgent>();
		commando.AddComponent<Animator>();
		Set(commando.AddComponent<SpecialEnemy>(), "metaData", New(typeof(SpecialEnemy.MetaData), "hitMask", (LayerMask)(1 << GroundLayer),
			"ultimationAI", commando.AddComponent<UltimateAIPack.UltimateAI>(), "ultimateMotor", commando.AddComponent<UltimateAIPack.UltimateMotor>(),
			"health", commando.AddComponent<ThirdPersonCover.CharacterHealth>()));
		Set(pool.AddComponent<PoolingManager>(), "pools", new[] { New(typeof(PoolingManager.Pool), "type", PoolObjectType.SpecialEnemy, "prefab", commando) });

		PickUp("HealthPickUp", new Vector3(5, 0, -35), (InventoryType.Health, 50));
		PickUp("ShieldPickUp", new Vector3(-5, 0, -35), (InventoryType.Shield, 30));
		PickUp("WeaponPickUp", new Vector3(0, 0, -30), (InventoryType.Rifle, 1), (InventoryType.Shotgun, 1));

		// The inventory is placed at the end point. 960, 540 is half of the 1920 by 1080 screen.
		var start = Point("InventoryStart", 100, 1000, 0);
		var end = Point("InventoryEnd", 960, 540, 0);
		var inventory = Obj("Inventory", null, true, end.position);
		var items = Enum.GetValues(typeof(InventoryType)).Cast<InventoryType>().Select(t =>
		{
			var item = Obj(t + "Item", inventory, false);
			return Set(item.AddComponent<InventoryItem>(), "itemDetail", New(typeof(InventoryItem.Detail), "type", t, "titleText", Label(t + "Text", item)));
		}).ToArray();
		Set(inventory.AddComponent<InventorySystem>(), "items", items,
			"ivAnimation", New(typeof(InventorySystem.InventoryAnimation), "Obj", inventory, "startPos", start, "endPos", end));
	}

	/// <summary>Scenes 2 and 3, the environment art: blank placeholders.</summary>
	public static void Environment() { }

	static void Enemy(string name, Vector3 at)
	{
		var enemy = Obj(name, null, true, at);
		enemy.AddComponent<NavMeshAgent>();
		enemy.AddComponent<Animator>();
		Set(enemy.AddComponent<SphereCollider>(), "isTrigger", true);
		enemy.AddComponent<AudioSource>();
		BoxCollider[] hands = { Hand("LeftHand", enemy), Hand("RightHand", enemy) };
		Set(enemy.AddComponent<EnemyController>(), "leftHandCol", hands[0], "rightHandCol", hands[1],
			"HealthBar", Component<Image>("HealthBar", Obj("HealthFrame", enemy)), "DeadEffect", Obj("DeadEffect", enemy, false),
			"DeadSound", Clip("enemy_dead"), "hitSounds", new[] { Clip("enemy_hit1"), Clip("enemy_hit2") }, "AlertAnnouncings", new[] { Clip("enemy_alert") });
	}

	/// <summary>A hand's collider reaches about a punch ahead and is off until the animation event.</summary>
	static BoxCollider Hand(string name, GameObject enemy)
	{
		var hand = Obj(name, enemy, true, Vector3.up);
		Set(hand.AddComponent<DamageManger>(), "dmgAmount", 25f);
		return Set(hand.AddComponent<BoxCollider>(), "size", new Vector3(3, 3, 3), "enabled", false);
	}

	/// <summary>
	/// Needs at least one entry, because pickups[0] throws on an empty list. The first entry
	/// becomes the current pickup and the only model shown.
	/// </summary>
	static void PickUp(string name, Vector3 at, params (InventoryType type, float amount)[] entries)
	{
		var obj = Obj(name, null, true, at);
		obj.AddComponent<BoxCollider>();
		obj.AddComponent<CapsuleCollider>();
		var pickups = entries.Select(e => (ExtraPickUp.PickUp)New(typeof(ExtraPickUp.PickUp), "name", e.type.ToString(), "type", e.type,
			"pickupObject", Obj(e.type + "Model", obj, e == entries[0]), "ammount", e.amount)).ToArray();
		Set(obj.AddComponent<ExtraPickUp>(), "pickups", pickups, "currentPickUp", pickups[0]);
	}

	/// <summary>
	/// The parent is attached without keeping world position, so at is an offset from the parent. A
	/// destroyed parent counts as none. Activation comes last, after the object is placed.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, bool active = true, Vector3 at = default)
	{
		var g = new GameObject(name);
		g.transform.SetParent(parent ? parent.transform : null, false);
		g.transform.localPosition = at;
		g.SetActive(active);
		return g;
	}

	static T Component<T>(string name, GameObject parent, bool active = true, Vector3 at = default) where T : Component => Obj(name, parent, active, at).AddComponent<T>();
	static Text Label(string name, GameObject parent) => Component<Text>(name, parent);
	static Transform Point(string name, float x, float y, float z) => Obj(name, null, true, new Vector3(x, y, z)).transform;
	static AudioClip Clip(string name) => new AudioClip { name = name };
	/// <summary>
	/// true lets Activator use a private parameterless constructor.
	/// </summary>
	static object New(Type type, params object[] fields) => Set(Activator.CreateInstance(type, true), fields);

	/// <summary>Sets fields or properties by name, whatever their access; arrays fill list fields.</summary>
	static T Set<T>(T target, params object[] fields)
	{
		const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		// Fields come in name, value pairs. An odd count throws IndexOutOfRangeException on the
		// missing value.
		for (int i = 0; i < fields.Length; i += 2)
		{
			string name = (string)fields[i];
			// GetField does not see private fields declared in a base class, so the search climbs
			// the base types. A name that no type declares reaches a null type and throws
			// NullReferenceException.
			Type t = target.GetType();
			while (t.GetField(name, any) == null && t.GetProperty(name, any) == null) t = t.BaseType;
			// A field wins over a property of the same name.
			var field = t.GetField(name, any);
			Type type = field?.FieldType ?? t.GetProperty(name, any).PropertyType;
			object value = Fit(fields[i + 1], type);
			if (field != null) field.SetValue(target, value);
			else t.GetProperty(name, any).SetValue(target, value);
		}
		return target;
	}

	static object Fit(object value, Type type)
	{
		// Non-arrays, and arrays already of the member's type, pass unchanged.
		if (!(value is Array items) || type.IsInstanceOfType(value)) return value;
		if (type.IsArray)
		{
			// Copied element by element into the member's element type. A mismatch makes
			// Array.Copy throw InvalidCastException.
			var array = Array.CreateInstance(type.GetElementType(), items.Length);
			Array.Copy(items, array, items.Length);
			return array;
		}
		// Otherwise the member must be a list with a parameterless constructor, such as a
		// List<Sprite> filled from a Sprite[].
		var list = (IList)Activator.CreateInstance(type);
		foreach (var item in items) list.Add(item);
		return list;
	}
}
