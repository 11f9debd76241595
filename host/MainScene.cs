// The "main" scene in its plainest working form.
public static class MainScene
{
	public static void Build() { }
}
