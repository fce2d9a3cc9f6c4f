using System.IO;
using EngineStandIn;
using Host;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Starts each test on a fresh engine; Start() boots the game through host/'s builders.</summary>
    public abstract class GameTest
    {
        protected readonly StringWriter Screen = new StringWriter();
        protected GameHost Game;

        protected GameTest() => Engine.Reset();

        protected void Start(int seed = 1) => Game = new GameHost(Screen, seed);

        /// <summary>Runs the commands and returns what they printed.</summary>
        protected string Run(params string[] commands)
        {
            int mark = Screen.GetStringBuilder().Length;
            foreach (var command in commands) Game.Run(command);
            return Screen.ToString().Substring(mark);
        }

        /// <summary>From the menu into the overworld, facing the shop.</summary>
        protected string Play(int seed = 1)
        {
            Start(seed);
            return Run("wait 3", "play", "wait 1");
        }
    }
}
