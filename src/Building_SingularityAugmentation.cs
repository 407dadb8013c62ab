/*
 * A storage building that pulls items of a single kind out of the stockpile zone it stands in,
 * counting them in a double and destroying the original stacks. Each tick it scans the zone's
 * cells and takes at most one stack that passes its item filter and its storage settings. Settings
 * are built in PostMake and saved with the count and the stored kind in ExposeData.
 */
using UnityEngine;
using RimWorld;
using Verse;
using System.Linq;
using System.Text;

namespace StockpileAugmentations
{
    [StaticConstructorOnStartup]
    public class Building_SingularityAugmentation : Building, IStoreSettingsParent
    {
        /// <summary>
        /// Kept as a double so the total can exceed int range; thingCount reads it modulo
        /// int.MaxValue.
        /// </summary>
        public double ThingCount = 0d;
        public StorageSettings settings;
        public ThingDef storedDef;
        public bool StorageTabVisible => true;

        static Building_SingularityAugmentation()
        {
            Log.Message("WE ARE HERE!!!!");
        }

        public StorageSettings GetStoreSettings()
        {
            return settings;
        }
        
        public StorageSettings GetParentStoreSettings()
        {
            return def.building.fixedStorageSettings;
        }

        public int thingCount
        {
            // For example, a count of int.MaxValue + 5 reads as 5.
            get => (int)(ThingCount % int.MaxValue);
            // The setter adds to ThingCount rather than replacing it; once ThingCount exceeds
            // int.MaxValue it adds int.MaxValue minus the given value.
            set
            {
                if (ThingCount > int.MaxValue)
                {
                    ThingCount += int.MaxValue - value;
                }
                else
                {
                    ThingCount += value;
                }
            }
        }

        public Zone_Stockpile residingZone
        {
            get
            {
                // Null when the building is not inside a stockpile zone, which makes Tick return
                // at once.
                return (Position.GetZone(Map) != null && Position.GetZone(Map) is Zone_Stockpile) ?
                    (Position.GetZone(Map) as Zone_Stockpile) :
                    null;       
            }
        }

        public ThingDef internalStoredDef => storedDef;

        public int maxCount => -1;

        public CompPowerTrader powerTraderComp => GetComp<CompPowerTrader>();

        public override string GetInspectString()
        {
            // Shows the full double count, not the wrapped thingCount.
            string stringCount = storedDef != null ? ThingCount.ToString() + "x " + storedDef.label.CapitalizeFirst() : "nothing";
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine(base.GetInspectString());
            stringBuilder.AppendFormat("In internal storage: {0}", stringCount);
            return stringBuilder.ToString();
        }

        public override void ExposeData()
        {
            base.ExposeData();
            Scribe_Values.LookValue<double>(ref ThingCount, "thingCount", 0d, false);
            Scribe_Defs.LookDef<ThingDef>(ref storedDef, "storedDef");
            Scribe_Deep.LookDeep(ref settings, "settings", this);
        }

        public override void PostMake()
        {
            base.PostMake();
            // Settings get this building as owner, and any defaults from the def are copied over.
            settings = new StorageSettings(this);
            if (def.building.defaultStorageSettings != null)
            {
                settings.CopyFrom(def.building.defaultStorageSettings);
            }
        }
        public override void Tick()
        {
            base.Tick();
            if (residingZone == null) return;
            foreach (IntVec3 c in residingZone.cells)
            {
                // Items on the interaction cell are never absorbed.
                if (c == InteractionCell) { continue; }
                foreach(Thing t in c.GetThingList(Map).Where
                    (t => t is ThingWithComps && !(t is Building) && 
                    !(t is Pawn) && t.def.EverHaulable && 
                    !t.TryGetQuality(out QualityCategory qc)))
                {               
                    if (!settings.AllowedToAccept(t)) { continue; }
                    // An empty store adopts the kind and count of the first accepted stack; stacks
                    // of any other kind are skipped.
                    if (storedDef == null)
                    {
                        ThingCount = t.stackCount;
                        storedDef = t.def;
                        t.Destroy();
                        // Returning here limits absorption to one stack per tick.
                        return;
                    }
                    else if (storedDef == t.def)
                    {
                        ThingCount += t.stackCount;
                        t.Destroy();
                        return;
                    }
                }
            }
        }
    }
}
