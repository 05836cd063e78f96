/*
 * Creates the game, runs its loop, and disposes it on exit.
 */
namespace Bricklike {
    static class Program {

        static void Main(string[] args) {
            using (BricklikeGame game = new BricklikeGame()) {
                game.Run();
            }
        }
    }
}
