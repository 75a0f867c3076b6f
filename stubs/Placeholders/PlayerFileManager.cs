// Stand-in for PlayerFileManager, an outside type the game imports with `using static` but never calls.
public static class PlayerFileManager { }
