using UnityEngine;


/// <summary>
/// One row of the Boss table: the boss of a stage.
/// </summary>
public class BossBase
{
	public int ID;
	public int HP;
	public int Attack;      // damage to the armour each second
	public int Reward;      // coins for a win
}
