using System.IO;
using Xunit;

namespace Tests
{
    // The start: the Host program as a player runs it.
    public class StartTests
    {
        [Fact]
        public void TheHostStartsRunsFramesAndLoadsScenes()
        {
            string output = Game.RunHost(Path.Combine(Game.DataDir, "start"),
                "add ManageScenes",
                "call ManageScenes.AddLoad OptionsMenu",
                "wait 0.1",
                "add DuplicateManager",
                "print DuplicateManager.sceneName",
                "call ManageScenes.Load MainMenu",
                "wait 0.1",
                "print PlatformAxisInput.isReady",
                "print ManageScenes.name");
            Assert.Contains("[Unity Input Platforms] Loaded axis: Forward", output);
            Assert.Contains("[Scene] OptionsMenu (additive)", output);
            Assert.Contains("No live DuplicateManager in the scene", output);
            Assert.Contains("[Scene] MainMenu", output);
            Assert.Contains("PlatformAxisInput.isReady = True", output);
            Assert.Contains("No live ManageScenes in the scene", output);
        }
    }
}
