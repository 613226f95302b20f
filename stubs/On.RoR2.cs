// Stand-in for the hook assembly (MMHOOK, namespace On.RoR2): each hookable game method is an event
// of hook_X delegates. The game's method runs them in the order they were added, the last one added
// outermost, and its original body innermost.
using System;

namespace On.RoR2
{
    internal static class HookChain
    {
        /// <summary>Wraps orig in each hook of the event's invocation list, first added innermost.</summary>
        internal static TOrig Wrap<TOrig, THook>(THook hooks, TOrig orig, Func<THook, TOrig, TOrig> bind) where THook : Delegate
        {
            if (hooks == null) return orig;
            foreach (THook hook in hooks.GetInvocationList()) orig = bind(hook, orig);
            return orig;
        }
    }

    public static class CharacterBody
    {
        public delegate void orig_RecalculateStats(global::RoR2.CharacterBody self);
        public delegate void hook_RecalculateStats(orig_RecalculateStats orig, global::RoR2.CharacterBody self);
        public static event hook_RecalculateStats RecalculateStats;

        internal static void RunRecalculateStats(orig_RecalculateStats orig, global::RoR2.CharacterBody self) =>
            HookChain.Wrap(RecalculateStats, orig, (hook, inner) => body => hook(inner, body))(self);

        public delegate void orig_OnBuffFinalStackLost(global::RoR2.CharacterBody self, global::RoR2.BuffDef buffDef);
        public delegate void hook_OnBuffFinalStackLost(orig_OnBuffFinalStackLost orig, global::RoR2.CharacterBody self, global::RoR2.BuffDef buffDef);
        public static event hook_OnBuffFinalStackLost OnBuffFinalStackLost;

        internal static void RunOnBuffFinalStackLost(orig_OnBuffFinalStackLost orig, global::RoR2.CharacterBody self, global::RoR2.BuffDef buffDef) =>
            HookChain.Wrap(OnBuffFinalStackLost, orig, (hook, inner) => (body, buff) => hook(inner, body, buff))(self, buffDef);
    }

    public static class HealthComponent
    {
        public delegate void orig_TakeDamage(global::RoR2.HealthComponent self, global::RoR2.DamageInfo damageInfo);
        public delegate void hook_TakeDamage(orig_TakeDamage orig, global::RoR2.HealthComponent self, global::RoR2.DamageInfo damageInfo);
        public static event hook_TakeDamage TakeDamage;

        internal static void RunTakeDamage(orig_TakeDamage orig, global::RoR2.HealthComponent self, global::RoR2.DamageInfo damageInfo) =>
            HookChain.Wrap(TakeDamage, orig, (hook, inner) => (health, info) => hook(inner, health, info))(self, damageInfo);
    }

    public static class AudioManager
    {
        public static class VolumeConVar
        {
            public delegate void orig_SetString(global::RoR2.AudioManager.VolumeConVar self, string newValue);
            public delegate void hook_SetString(orig_SetString orig, global::RoR2.AudioManager.VolumeConVar self, string newValue);
            public static event hook_SetString SetString;

            internal static void RunSetString(orig_SetString orig, global::RoR2.AudioManager.VolumeConVar self, string newValue) =>
                HookChain.Wrap(SetString, orig, (hook, inner) => (conVar, value) => hook(inner, conVar, value))(self, newValue);
        }
    }
}
