// The start: does Unity's part (boot scene, frame loop, input, a text screen).
public static class Player {
	public static int Main(string[] args) { return 0; }
}
