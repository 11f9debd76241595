// The "menu" scene in its plainest working form.
public static class MenuScene
{
	public static void Build() { }
}
