/// <summary>
/// The states a character can be in, from idle through skill use.
/// </summary>
public enum CharacterState
{
	Idle,
	Walking,
	Jumping,
	Attacking,
	Eating,
	Dragging,
	Biting,
	Skill
}
