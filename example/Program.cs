// The start: does the engine's part for the game's field map (filled in by the field-map work).
public static class Program
{
	public static void Main()
	{
	}
}
