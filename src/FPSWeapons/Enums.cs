namespace FPSWeapons
{
	/// <summary>
	/// Weapons come first from 0, since weapon lists are indexed by this value; then the other
	/// inventory items.
	/// </summary>
	public enum InventoryType
	{
		Pistol,
		Rifle,
		Shotgun,
		Sniper,
		Health,
		Shield,
		Ammo
	}

	public enum AircraftWeapons
	{
		None,
		BOMBER,
		ROCKET,
		Soldiers
	}

	public enum AircraftType
	{
		Plane,
		Helicopter
	}

	public enum HeliState
	{
		None,
		RunWay,
		Fly,
		Attack,
		Land
	}

	public enum PoolObjectType
	{
		SpecialEnemy
	}
}
