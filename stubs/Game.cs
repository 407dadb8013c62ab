// A plain stand-in for the game's UnityEngine, Verse and RimWorld assemblies: only what the mod calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using RimWorld;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}

namespace Verse
{
    public class StaticConstructorOnStartup : Attribute { }

    public static class Log
    {
        public static void Message(string text) => UnityEngine.Debug.Log(text);
    }

    public class BuildingProperties
    {
        public StorageSettings fixedStorageSettings, defaultStorageSettings;
    }

    public class ThingDef
    {
        public string label;
        public Type thingClass = typeof(ThingWithComps);
        public BuildingProperties building;
        public bool EverHaulable = true;

        public static ThingDef Load(string file)
        {
            XElement x = XElement.Load(file).Element("ThingDef");
            var def = new ThingDef { label = (string)x.Element("label"), building = x.Element("building") == null ? null : new() };
            def.thingClass = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType((string)x.Element("thingClass"))).First(t => t != null);
            foreach (Type t in def.thingClass.Assembly.GetTypes().Where(t => t.IsDefined(typeof(StaticConstructorOnStartup), false)))
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            return def;
        }
    }

    public record struct IntVec3(int x, int z);

    public class Map
    {
        public List<Thing> things = new();
        public List<Zone> zones = new();
    }

    public class Zone
    {
        public List<IntVec3> cells = new();
    }

    public class Thing
    {
        public ThingDef def;
        public int stackCount = 1;
        public IntVec3 Position;
        public Map Map;
        /// <summary>
        /// Always the thing's own cell here; in the game it is offset from Position by the def's
        /// interaction cell and rotation.
        /// </summary>
        public IntVec3 InteractionCell => Position;

        public static Thing Make(ThingDef def, IntVec3 cell, Map map)
        {
            var thing = (Thing)Activator.CreateInstance(def.thingClass);
            (thing.def, thing.Position, thing.Map) = (def, cell, map);
            thing.PostMake();
            map.things.Add(thing);
            return thing;
        }

        /// <summary>
        /// Only removes the thing from the map's list; the game's Destroy also despawns it.
        /// </summary>
        public void Destroy() => Map.things.Remove(this);
        public virtual void PostMake() { }
        public virtual void Tick() { }
        public virtual string GetInspectString() => "";
        public virtual void ExposeData() { }
    }

    public class ThingComp { }

    public class ThingWithComps : Thing
    {
        public List<ThingComp> comps = new();
        public T GetComp<T>() => comps.OfType<T>().FirstOrDefault();
    }

    public class Building : ThingWithComps { }

    public class Pawn : ThingWithComps { }

    public static class Extensions
    {
        public static Zone GetZone(this IntVec3 c, Map map) => map.zones.FirstOrDefault(z => z.cells.Contains(c));
        public static List<Thing> GetThingList(this IntVec3 c, Map map) => map.things.FindAll(t => t.Position == c);
        public static string CapitalizeFirst(this string s) => char.ToUpper(s[0]) + s.Substring(1);
    }

    public static class Scribe
    {
        public static bool loading;
    }

    // Saving keeps each value in memory under its label; loading reads it back.
    public static class Scribe_Values
    {
        static readonly Dictionary<string, object> saved = new();

        public static void LookValue<T>(ref T value, string label, T defaultValue = default, bool forceSave = false)
        {
            // Saves every value, even one equal to defaultValue, whereas the game skips those
            // unless forceSave is set.
            if (!Scribe.loading) saved[label] = value;
            else value = saved.TryGetValue(label, out object v) ? (T)v : defaultValue;
        }
    }

    public static class Scribe_Defs
    {
        public static void LookDef<T>(ref T value, string label) => Scribe_Values.LookValue(ref value, label);
    }

    public static class Scribe_Deep
    {
        /// <summary>
        /// Keeps the same object reference and ignores ctorArgs, unlike the game, which writes the
        /// object's fields and builds a new one on load.
        /// </summary>
        public static void LookDeep<T>(ref T target, string label, params object[] ctorArgs) => Scribe_Values.LookValue(ref target, label);
    }
}

namespace RimWorld
{
    using Verse;

    public interface IStoreSettingsParent
    {
        StorageSettings GetParentStoreSettings();
    }

    public class StorageSettings
    {
        public List<ThingDef> allowed = new();
        readonly IStoreSettingsParent owner;

        public StorageSettings() { }
        public StorageSettings(IStoreSettingsParent owner) => this.owner = owner;
        public void CopyFrom(StorageSettings other) => allowed = new(other.allowed);
        public bool AllowedToAccept(Thing t) => allowed.Contains(t.def) && owner?.GetParentStoreSettings()?.AllowedToAccept(t) != false;
    }

    public class Zone_Stockpile : Zone { }

    public class CompPowerTrader : ThingComp { }

    public enum QualityCategory { }

    public class CompQuality : ThingComp { }

    public static class QualityUtility
    {
        public static bool TryGetQuality(this Thing t, out QualityCategory qc)
        {
            qc = default;
            return (t as ThingWithComps)?.GetComp<CompQuality>() != null;
        }
    }
}
