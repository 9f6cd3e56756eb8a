// A plain stand-in for the game's types that the plug-in uses; GameDefines.Load reads the
// game's content from a data file such as game.tsv beside this file.
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// An item of the game, such as a material or a building piece.
/// </summary>
public class ResourceInfo
{
    public string displayName;
}

/// <summary>
/// A recipe; ingQuantities is index-aligned with ingTypes.
/// </summary>
public class SchematicsRecipeData
{
    public ResourceInfo[] outputTypes;
    public ResourceInfo[] ingTypes;
    public int[] ingQuantities;
}

/// <summary>
/// A tech that a save can unlock.
/// </summary>
public class Unlock
{
    public string displayName;
    public int uniqueId;
}

public class UnlockTechInfo
{
    public int unlockID;
    public bool drawPower;
}

public class UnlockTechAction
{
    public UnlockTechInfo info;
}

/// <summary>
/// Keeps the actions sent to it, in order, for the host side to read.
/// </summary>
public class NetworkMessageRelay
{
    public static NetworkMessageRelay instance = new NetworkMessageRelay();
    public readonly List<UnlockTechAction> sentActions = new List<UnlockTechAction>();

    public void SendNetworkAction(UnlockTechAction action)
    {
        sentActions.Add(action);
    }
}

/// <summary>
/// The game's content: its resources, recipes and unlocks.
/// </summary>
public class GameDefines
{
    public static GameDefines instance;
    public readonly List<ResourceInfo> resources = new List<ResourceInfo>();
    public readonly List<SchematicsRecipeData> schematicsRecipeEntries = new List<SchematicsRecipeData>();
    public readonly List<Unlock> unlocks = new List<Unlock>();

    /// <summary>
    /// Reads tab-separated lines, "recipe" (output, then ingredient and quantity pairs) and
    /// "unlock" (name, id), into a new instance; other lines are skipped.
    /// </summary>
    public static GameDefines Load(string path)
    {
        instance = new GameDefines();
        foreach (string[] fields in File.ReadLines(path).Select(line => line.Split('\t')))
        {
            if (fields[0] == "recipe")
            {
                IEnumerable<int> pairs = Enumerable.Range(1, (fields.Length - 2) / 2);
                instance.schematicsRecipeEntries.Add(new SchematicsRecipeData
                {
                    outputTypes = new[] { instance.Resource(fields[1]) },
                    ingTypes = pairs.Select(pair => instance.Resource(fields[2 * pair])).ToArray(),
                    ingQuantities = pairs.Select(pair => int.Parse(fields[2 * pair + 1])).ToArray()
                });
            }
            else if (fields[0] == "unlock")
            {
                instance.unlocks.Add(new Unlock { displayName = fields[1], uniqueId = int.Parse(fields[2]) });
            }
        }
        return instance;
    }

    private ResourceInfo Resource(string name)
    {
        ResourceInfo info = resources.FirstOrDefault(resource => resource.displayName == name);
        if (info == null)
        {
            info = new ResourceInfo { displayName = name };
            resources.Add(info);
        }
        return info;
    }
}
