/*
 * Builds a two-cell stockpile map with the augmentation building on cell (0,0), allows steel and
 * wood, drops four stacks and prints its inspect string after each of four ticks.
 */
#:project ../src/StockpileAugmentations.csproj
using RimWorld;
using StockpileAugmentations;
using Verse;

var map = new Map { zones = { new Zone_Stockpile { cells = { new IntVec3(0, 0), new IntVec3(1, 0) } } } };
var building = (Building_SingularityAugmentation)Thing.Make(ThingDef.Load("Defs/ThingDefs/SingularityAugmentation.xml"), new IntVec3(0, 0), map);
ThingDef steel = new ThingDef { label = "steel" }, wood = new ThingDef { label = "wood" };
building.GetStoreSettings().allowed.AddRange(new[] { steel, wood });
// Tuples are def, stack size and x; x 0 is the building's cell.
foreach (var (kind, count, x) in new[] { (steel, 75, 1), (wood, 20, 1), (steel, 30, 1), (steel, 9, 0) })
{
    Thing.Make(kind, new IntVec3(x, 0), map).stackCount = count;
}
for (int tick = 0; tick < 4; tick++)
{
    building.Tick();
    System.Console.WriteLine(building.GetInspectString());
}
