// The start: plays the Unity player's part (and the scene files').
public static class Program
{
	public static int Main(string[] args)
	{
		return 0;
	}
}
