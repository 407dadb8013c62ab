/*
 * Tests Building_SingularityAugmentation on a two-cell stockpile map. The first checks the startup
 * log line. It checks that two steel stacks beside the building are absorbed into the inspect
 * count while wood and the stack on its own cell stay, and that its count round-trips through the
 * stub Scribe. The second drops steel, rock, quality wood and, after clearing the zones, plain
 * wood, and expects storedDef to stay null.
 */
using System;
using System.IO;
using RimWorld;
using StockpileAugmentations;
using Verse;
using Xunit;

public class BuildingTests
{
    static readonly StringWriter log = new();
    static readonly ThingDef def = Load(), steel = new() { label = "steel" }, wood = new() { label = "wood" },
        rock = new() { EverHaulable = false };
    readonly Map map = new() { zones = { new Zone_Stockpile { cells = { new IntVec3(0, 0), new IntVec3(1, 0) } } } };

    static ThingDef Load()
    {
        // Set before Load, since Load runs the startup static constructors whose log output the
        // first test looks for.
        Console.SetOut(log);
        return ThingDef.Load("../../../../Defs/ThingDefs/SingularityAugmentation.xml");
    }

    Building_SingularityAugmentation Make(StorageSettings fixedSettings = null)
    {
        // def is static and shared by both tests, so each Make resets its storage settings.
        def.building.defaultStorageSettings = new() { allowed = { steel, wood, rock } };
        def.building.fixedStorageSettings = fixedSettings;
        return (Building_SingularityAugmentation)Thing.Make(def, new IntVec3(0, 0), map);
    }

    Thing Drop(ThingDef kind, int x = 1) => Thing.Make(kind, new IntVec3(x, 0), map);

    [Fact]
    public void AbsorbsOneKindAndKeepsItThroughSaveAndLoad()
    {
        var building = Make();
        Assert.Contains("WE ARE HERE!!!!", log.ToString());
        Assert.EndsWith("storage: nothing", building.GetInspectString());
        Drop(steel).stackCount = 5;
        Drop(steel).stackCount = 100;
        Thing other = Drop(wood), onCell = Drop(steel, 0);
        for (int i = 0; i < 3; i++) building.Tick();
        Assert.EndsWith("storage: 105x Steel", building.GetInspectString());
        Assert.Equal(new[] { building, other, onCell }, map.things);
        building.thingCount = int.MaxValue;
        building.ExposeData();
        var loaded = new Building_SingularityAugmentation { def = def, Position = building.Position, Map = map };
        // Loading reads back from the static dictionary that building.ExposeData just filled.
        Scribe.loading = true;
        loaded.ExposeData();
        Assert.Equal(105, loaded.thingCount);
        Drop(steel);
        loaded.Tick();
        Assert.Equal(int.MaxValue + 106d, loaded.ThingCount);
    }

    [Fact]
    public void LeavesWhatItMust()
    {
        var building = Make(new() { allowed = { wood, rock } });
        Drop(steel);
        Drop(rock);
        ((ThingWithComps)Drop(wood)).comps.Add(new CompQuality());
        building.Tick();
        map.zones.Clear();
        Drop(wood);
        building.Tick();
        Assert.Null(building.storedDef);
    }
}
