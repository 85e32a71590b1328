/// <summary>
/// Five named states, valued 0 to 4 in declaration order.
/// </summary>
public enum MapState
{
	ShowDown,
	Eater,
	ZombieExc,
	AllTeam,
	AllEnemy
}
