// Stand-in for NoSquareScript, an outside type the game imports with `using static` but never calls.
public static class NoSquareScript { }
