/*
 * Makes early base building cheap and available from the start. Once game definitions load, it
 * rewrites the ingredients of the named platform, wall, metal, plant and light recipes to flat
 * costs. Once a save loads, it sends one network action per named tech to unlock it. Awake applies
 * the Harmony patches and subscribes both handlers to the ModUtils events. The recipe edits change
 * GameDefines data and run on the definitions event. The unlocks go through NetworkMessageRelay
 * and wait for the game-loaded event. Each recipe is found by searching the recipe entries for one
 * whose outputs include the buildable.
 */
using BepInEx;
using HarmonyLib;
using EquinoxsModUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using BepInEx.Logging;

namespace EarlyBaseBuilding
{
    [BepInPlugin(MyGUID, PluginName, VersionString)]
    public class EarlyBaseBuildingPlugin : BaseUnityPlugin
    {
        private const string MyGUID = "com.equinox.EarlyBaseBuilding";
        private const string PluginName = "EarlyBaseBuilding";
        private const string VersionString = "1.0.0";
        /// <summary>
        /// Starts as a standalone log source and is replaced with the plugin's own Logger at the
        /// end of Awake, so writes to Log before then do not reach the plugin's logger.
        /// </summary>
        public static ManualLogSource Log = new ManualLogSource(PluginName);
        /// <summary>
        /// Keyed by the plugin GUID; PatchAll below applies every Harmony patch class in this
        /// assembly through this instance.
        /// </summary>
        private static readonly Harmony Harmony = new Harmony(MyGUID);

        private void Awake()
        {
            Logger.LogInfo("PluginName: " + PluginName + ", VersionString: " + VersionString + " is loading...");
           
            EarlyBaseBuildingPlugin.Harmony.PatchAll();
            
            // Only subscribes here; the handlers run later, when ModUtils raises each event.
            ModUtils.GameDefinesLoaded += OnGameDefinesLoaded;
            ModUtils.GameLoaded += OnGameLoaded;
            
            Logger.LogInfo("PluginName: " + PluginName + ", VersionString: " + VersionString + " is loaded.");
            Log = this.Logger;
        }
        
        private void OnGameDefinesLoaded(object sender, EventArgs e)
        {
            List<string> structurePiecesToChange = new List<string>
            {
                "Calycite Platform (1x1)",
                "Calycite Platform (3x3)",
                "Calycite Platform (5x5)",
                "Catwalk (3x9)",
                "Catwalk (5x9)",
                "Calycite Wall (3x3)",
                "Calycite Wall (5x3)",
                "Calycite Wall (5x5)",
                "Calycite Gate (5x2)",
                "Calycite Gate (5x5)",
                "Calycite Gate (10x5)",
                "Calycite Wall Cap (3x1)",
                "Calycite Wall Cap (5x1)",
                "Calycite Wall Corner (1x1)",
                "Calycite Vertical Wall Cap (3x1)",
                "Calycite Vertical Wall Cap (5x1)",
                "Calycite Vertical Wall Corner (1x1)",
                "Calycite Wall Cutaway (2x2)",
                "Calycite Wall Cutaway (3x3)",
                "Calycite Wall Cutaway (5x3)",
                "Calycite Wall Cutaway (5x5)",
                "Calycite Pillar (1x1)",
                "Calycite Pillar (1x3)",
                "Calycite Pillar (1x5)",
                "Calycite Angle Support (3x3)",
                "Calycite Beam (1x1)",
                "Calycite Beam (3x1)",
                "Calycite Beam (5x1)"
            };
            
            List<string> ironMetalStructurePiecesToChange = new List<string>
            {
                "Metal Stairs (1x1)",
                "Metal Stairs (3x1)",
                "Metal Stairs (3x3)",
                "Metal Stairs (3x5)",
                "Railing (1x1)",
                "Railing (3x1)",
                "Railing (5x1)",
                "Railing Corner (1x1)",
                "Railing Corner (3x3)",
                "Metal Pillar (1x1)",
                "Metal Pillar (1x3)",
                "Metal Pillar (1x5)",
                "Metal Angle Support (5x2)",
                "Metal Rib Base (1x2)",
                "Metal Rib Middle (1x3)",
                "Metal Beam (1x1)",
                "Metal Beam (1x3)",
                "Metal Beam (1x5)"
            };
            
            List<string> plantmatterDecoStructuresToChange = new List<string>
            {
                "Small Floor Pot",
                "Wall Pot",
                "Medium Floor Pot",
                "Ceiling Plant (1x1)",
                "Ceiling Plant (3x3)",
                "Wall Plant (1x1)",
                "Wall Plant (3x3)"
            };
            
            List<string> lightStructuresToChange = new List<string>
            {
                "Light Stick",
                "Red Light Stick",
                "Green Light Stick",
                "Blue Light Stick",
                "Overhead Light",
                "Standing Lamp (1x5)",
                "Wall Light (1x1)",
                "Wall Light (3x1)",
                "Hanging Lamp (1x1)",
                "Fan Lamp (7x2)"
            };

            // Each cost list is looked up once and shared by every recipe in its group, while
            // ToArray gives each recipe its own array. The entry count must match the quantity
            // arrays below: lampCostInfo has two entries, paired with {1, 1}.
            List<ResourceInfo> limestoneCostInfo = new List<ResourceInfo>() { ModUtils.GetResourceInfoByName("Limestone") };
            List<ResourceInfo> ingotCostInfo = new List<ResourceInfo>() { ModUtils.GetResourceInfoByName("Iron Ingot") };
            List<ResourceInfo> plantmatterCostInfo = new List<ResourceInfo>() { ModUtils.GetResourceInfoByName("Plantmatter") };
            List<ResourceInfo> lampCostInfo = new List<ResourceInfo>() { ModUtils.GetResourceInfoByName("Iron Ingot"), ModUtils.GetResourceInfoByName("Copper Wire") };
            
            // Change limestone structure costs
            foreach (string structureName in structurePiecesToChange)
            {
                // First throws when no recipe produces the named item, so one unmatched name ends
                // the handler and leaves that item and all later ones in the lists unchanged.
                SchematicsRecipeData recipeData = GetRecipeForBuildable( ModUtils.GetResourceInfoByName(structureName) );
                ModUtils.NullCheck(recipeData, structureName + " Recipe");
                
                // ingTypes and ingQuantities are read as parallel arrays, where index i is the
                // amount of type i. So Calycite Platform (5x5) ends up costing 5 Limestone, the
                // same as the 1x1.
                recipeData.ingTypes = limestoneCostInfo.ToArray();
                recipeData.ingQuantities = new [] {5};
            }
            
            // Change iron metal structure costs
            foreach (string structureName in ironMetalStructurePiecesToChange)
            {
                SchematicsRecipeData recipeData = GetRecipeForBuildable( ModUtils.GetResourceInfoByName(structureName) );
                ModUtils.NullCheck(recipeData, structureName + " Recipe");
                
                // Every metal piece, from a 1x1 beam to 3x5 stairs, costs 2 Iron Ingot.
                recipeData.ingTypes = ingotCostInfo.ToArray();
                recipeData.ingQuantities = new [] {2};
            }
            
            // change plantmatter structure costs
            foreach (string structureName in plantmatterDecoStructuresToChange)
            {
                SchematicsRecipeData recipeData = GetRecipeForBuildable( ModUtils.GetResourceInfoByName(structureName) );
                ModUtils.NullCheck(recipeData, structureName + " Recipe");
                
                // Each pot and plant costs 5 Plantmatter.
                recipeData.ingTypes = plantmatterCostInfo.ToArray();
                recipeData.ingQuantities = new [] {5};
            }
            
            // Change light structure costs
            foreach (string structureName in lightStructuresToChange)
            {
                SchematicsRecipeData recipeData = GetRecipeForBuildable( ModUtils.GetResourceInfoByName(structureName) );
                ModUtils.NullCheck(recipeData, structureName + " Recipe");
                
                // Two ingredient types with quantities {1, 1} give 1 Iron Ingot plus 1 Copper Wire
                // per light.
                recipeData.ingTypes = lampCostInfo.ToArray();
                recipeData.ingQuantities = new [] {1, 1};
            }
        }

        private void OnGameLoaded(object sender, EventArgs e)
        {
            // These 29 unlock names run on every game-loaded event, so each loaded save gets all
            // of them again.
            List<string> unlocksToUnlock = new List<string>()
            {
                "Stairs & Walkways I",
                "Stairs & Walkways II",
                "Stairs & Walkways III",
                "Light Stick (Primary Colors)",
                "DECO Series I",
                "DECO Series II",
                "DECO Series III",
                "DECO Plants & Ceilings",
                "DECO Plants & Walls",
                "Gates I",
                "Gates II",
                "Gates III",
                "Gates IV",
                "Light Stick",
                "Overhead Light",
                "Overhead Light II",
                "Platforms I",
                "Beams I",
                "Platforms II",
                "Beams II",
                "Basic Construction",
                "Supports I",
                "Supports II",
                "Supports III",
                "Supports IV",
                "Wall Lights",
                "Walls I",
                "Walls II",
                "Walls III"
            };

            foreach (string unlockName in unlocksToUnlock)
            {
                // The name is resolved to an Unlock so that its uniqueId can be carried in the
                // network action.
                Unlock unlockData = ModUtils.GetUnlockByName(unlockName);

                // The unlock is requested as an UnlockTechAction rather than written into tech
                // state directly, and drawPower is set to false in its info.
                UnlockTechAction action = new UnlockTechAction
                {
                    info = new UnlockTechInfo
                    {
                        unlockID = unlockData.uniqueId,
                        drawPower = false
                    }
                };
                // Sends one message per unlock, so this loop sends 29 separate actions.
                NetworkMessageRelay.instance.SendNetworkAction(action);
            }
        }
        
        /// <summary>
        /// Scans every recipe entry and keeps the first whose outputTypes contains the given
        /// ResourceInfo. If several recipes produce the item, only the first in list order is
        /// edited.
        /// </summary>
        private SchematicsRecipeData GetRecipeForBuildable(ResourceInfo info)
        {  
            return GameDefines.instance.schematicsRecipeEntries
                .Where(recipe => recipe.outputTypes.Contains(info))
                .First();
        }
    }
}
