// Stand-in for R2API: the submodules the plug-in names, DamageAPI's modded damage types, and the
// attributes and reflection helper of R2API.Utils.
using System;
using System.Reflection;
using RoR2;

namespace R2API
{
    public static class PrefabAPI { }

    public static class LanguageAPI { }

    public static class SoundAPI { }

    public static class ItemAPI { }

    public static class DamageAPI
    {
        public enum ModdedDamageType { }

        private static int reserved;

        public static ModdedDamageType ReserveDamageType() => (ModdedDamageType)reserved++;

        public static void AddModdedDamageType(this DamageInfo damageInfo, ModdedDamageType moddedDamageType) => damageInfo.moddedDamageTypes.Add(moddedDamageType);

        public static bool HasModdedDamageType(this DamageInfo damageInfo, ModdedDamageType moddedDamageType) => damageInfo.moddedDamageTypes.Contains(moddedDamageType);
    }
}

namespace R2API.Utils
{
    [AttributeUsage(AttributeTargets.Class)]
    public class R2APISubmoduleDependency : Attribute
    {
        /// <summary>
        /// The names are ignored here; in R2API this attribute makes the named submodules load.
        /// </summary>
        public R2APISubmoduleDependency(params string[] submodules) { }
    }

    public enum CompatibilityLevel { NoNeedForSync, EveryoneMustHaveMod }

    public enum VersionStrictness { DifferentModVersionsAreOk, EveryoneNeedSameModVersion }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class)]
    public class NetworkCompatibility : Attribute
    {
        /// <summary>
        /// Ignored here; R2API reads it to decide whether clients must have the mod.
        /// </summary>
        public NetworkCompatibility(CompatibilityLevel compatibility = CompatibilityLevel.EveryoneMustHaveMod, VersionStrictness versionStrictness = VersionStrictness.EveryoneNeedSameModVersion) { }
    }

    public static class Reflection
    {
        /// <summary>Reads a field by name, private ones and those of base classes too.</summary>
        public static T GetFieldValue<T>(this object instance, string fieldName)
        {
            for (Type type = instance.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (field != null) return (T)field.GetValue(instance);
            }
            throw new MissingFieldException(instance.GetType().FullName, fieldName);
        }
    }
}
