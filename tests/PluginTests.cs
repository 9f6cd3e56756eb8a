/*
 * Tests the plug-in against the same game.tsv data as the example. The static constructor runs
 * Awake with the console redirected, which captures Awake's log lines. Each instance constructor
 * resets the shared game data and relay. Each test then raises one ModUtils event and checks the
 * result: recipe costs, array sharing, a failure when a recipe is missing, or the unlock actions
 * sent.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Logging;
using EquinoxsModUtils;
using Xunit;

namespace EarlyBaseBuilding.Tests
{
    /// <summary>
    /// Joins the plug-in as the example does. ModUtils' events and the relay are static, so Awake
    /// runs once for the whole class and each test loads fresh game data and a fresh relay.
    /// </summary>
    public class PluginTests
    {
        /// <summary>
        /// Static field initializers run before the static constructor body, so this holds the
        /// logger from before Awake.
        /// </summary>
        private static readonly ManualLogSource InitialLog = EarlyBaseBuildingPlugin.Log;
        private static readonly StringWriter AwakeOutput = new StringWriter();

        static PluginTests()
        {
            TextWriter console = Console.Out;
            // Only Awake's output goes to this writer; the next lines restore the real console.
            Console.SetOut(AwakeOutput);
            typeof(EarlyBaseBuildingPlugin).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new EarlyBaseBuildingPlugin(), null);
            Console.SetOut(console);
        }

        public PluginTests()
        {
            // Load replaces GameDefines.instance, which the ModUtils look-ups read, so each test
            // starts from unchanged recipes.
            GameDefines.Load(Path.Combine(AppContext.BaseDirectory, "game.tsv"));
            // A new relay drops actions that earlier tests sent.
            NetworkMessageRelay.instance = new NetworkMessageRelay();
        }

        [Fact]
        public void AwakeLogsAndHandsLogTheLogger()
        {
            Assert.Equal(
                "[Info   :EarlyBaseBuilding] PluginName: EarlyBaseBuilding, VersionString: 1.0.0 is loading..." + Environment.NewLine +
                "[Info   :EarlyBaseBuilding] PluginName: EarlyBaseBuilding, VersionString: 1.0.0 is loaded." + Environment.NewLine,
                AwakeOutput.ToString());
            Assert.NotSame(InitialLog, EarlyBaseBuildingPlugin.Log);
        }

        [Fact]
        public void DefinesLoadedSetsEachGroupsCost()
        {
            ModUtils.RaiseGameDefinesLoaded();

            // Keys are ingredient lists as text; for example, one ingredient of quantity 5 gives
            // "5 Limestone".
            var costs = GameDefines.instance.schematicsRecipeEntries
                .GroupBy(recipe => string.Join(", ", recipe.ingTypes.Select((ingredient, i) => recipe.ingQuantities[i] + " " + ingredient.displayName)))
                .ToDictionary(group => group.Key, group => group.Count());
            // Four keys means every recipe, changed or not, ends up with one of these four lists.
            Assert.Equal(4, costs.Count);
            Assert.Equal(28, costs["5 Limestone"]);
            Assert.Equal(18, costs["2 Iron Ingot"]);
            Assert.Equal(7, costs["5 Plantmatter"]);
            Assert.Equal(10, costs["1 Iron Ingot, 1 Copper Wire"]);
        }

        [Fact]
        public void EachChangedRecipeGetsItsOwnIngredientArray()
        {
            ModUtils.RaiseGameDefinesLoaded();

            // Distinct compares arrays by reference, so shared arrays would count only once.
            Assert.Equal(63, GameDefines.instance.schematicsRecipeEntries.Select(recipe => recipe.ingTypes).Distinct().Count());
        }

        [Fact]
        public void PieceWithNoRecipeFailsTheDefinesPass()
        {
            GameDefines.instance.schematicsRecipeEntries.RemoveAll(recipe => recipe.outputTypes[0].displayName == "Wall Pot");

            // The exception from the handler passes out through the event's Invoke.
            Assert.Throws<InvalidOperationException>(ModUtils.RaiseGameDefinesLoaded);
        }

        [Fact]
        public void GameLoadedSendsOneUnlockActionPerUnlock()
        {
            ModUtils.RaiseGameLoaded();

            // Equal on sequences also checks order: one action per unlock, in list order.
            Assert.Equal(GameDefines.instance.unlocks.Select(unlock => unlock.uniqueId), NetworkMessageRelay.instance.sentActions.Select(action => action.info.unlockID));
            Assert.Equal(29, NetworkMessageRelay.instance.sentActions.Count(action => !action.info.drawPower));
        }
    }
}
