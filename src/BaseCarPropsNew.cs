/// <summary>
/// Holds one level's four stat values and the cost of upgrading each stat from that level.
/// </summary>
[System.Serializable]
public class BaseCarPropsNew{
	public int durability;
	public int costDurability;
	public int engine;
	public int costEngine;
	public int brakes;
	public int costBrakes;
	public int tires;
	public int costTires;
}
