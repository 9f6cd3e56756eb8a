using System;
using System.IO;
using System.Linq;
using System.Reflection;
using EquinoxsModUtils;

namespace EarlyBaseBuilding.Example
{
    /// <summary>
    /// Does the host's part: loads the game data, starts the plug-in as the engine does, raises
    /// the defines-loaded and then the save-loaded event, and prints what the plug-in changed.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            GameDefines defines = GameDefines.Load(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "game.tsv"));
            var originalIngredients = defines.schematicsRecipeEntries.ToDictionary(recipe => recipe, recipe => recipe.ingTypes);

            EarlyBaseBuildingPlugin plugin = new EarlyBaseBuildingPlugin();
            typeof(EarlyBaseBuildingPlugin).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, null);
            ModUtils.RaiseGameDefinesLoaded();
            ModUtils.RaiseGameLoaded();

            foreach (SchematicsRecipeData recipe in defines.schematicsRecipeEntries.Where(recipe => recipe.ingTypes != originalIngredients[recipe]))
            {
                Console.WriteLine(recipe.outputTypes[0].displayName + ": " + string.Join(", ", recipe.ingTypes.Select((ingredient, i) => recipe.ingQuantities[i] + " " + ingredient.displayName)));
            }
            foreach (UnlockTechAction action in NetworkMessageRelay.instance.sentActions)
            {
                Console.WriteLine("Unlocked " + defines.unlocks.First(unlock => unlock.uniqueId == action.info.unlockID).displayName + " (" + action.info.unlockID + ")");
            }
        }
    }
}
