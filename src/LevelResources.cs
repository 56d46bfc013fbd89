using UnityEngine;

/// <summary>
/// Level data on each LevelNResources prefab: what the truck loads at this level's parking base.
/// Awake hands it to Gameplay's static loading flags, all four, so a level never keeps the last
/// level's load.
/// </summary>
public class LevelResources : MonoBehaviour
{
	public bool Soldier, Cargo1, Cargo2, Cargo3;

	void Awake()
	{
		Gameplay.SoldierBool = Soldier;
		Gameplay.Cargo1Bool = Cargo1;
		Gameplay.Cargo2Bool = Cargo2;
		Gameplay.Cargo3Bool = Cargo3;
	}
}
