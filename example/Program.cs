// The start: does the loader's part (installed plug-ins, then the plugin on a GameObject) and the
// game's part (content packs, stats, damage, ticks, the volume sliders), printing what comes back.
using System;
using System.Linq;
using BepInEx;
using BepInEx.Bootstrap;
using OrographicGambitBaseMod;
using OrographicGambitBaseMod.Modules;
using OrographicGambitBaseMod.Modules.Components;
using R2API;
using RoR2;
using RoR2.ContentManagement;
using UnityEngine;

// Runs the plug-in outside the game and prints what comes back. Each argument becomes a GUID in
// the loader's table of installed plug-ins before the plug-in is added, because AddComponent runs
// its Awake at once. Time is simulated: each MonoBehaviour.TickFixedUpdate call is one 0.02 s
// step, so the loops turn tick counts into seconds.
foreach (string guid in args) Chainloader.PluginInfos[guid] = new PluginInfo();
// The base constructor names the config file after the class's BepInPlugin GUID, so the class
// needs that attribute.
OrographicGambitBasePlugin plugin = new GameObject("BepInEx_Manager").AddComponent<OrographicGambitBasePlugin>();
Console.WriteLine($"loaded {OrographicGambitBasePlugin.MODNAME} {OrographicGambitBasePlugin.MODVERSION}; Risk Of Options installed: {OrographicGambitBasePlugin.RiskOfOptionsInstalled}, options given to it: {RiskOfOptions.ModSettingsManager.options.Count}, icon: {RiskOfOptions.ModSettingsManager.modIcon?.name}");
Console.WriteLine("RTPCs at load: " + string.Join(", ", AkSoundEngine.rtpcValues.Select(rtpc => $"{rtpc.Key}={rtpc.Value}")));

foreach (ContentPack pack in ContentManager.LoadContentPacks())
{
    Console.WriteLine($"content pack {pack.identifier}: buffs [{string.Join(", ", pack.buffDefs.Select(buff => buff.name))}], effects {pack.effectDefs.Count}, sounds {pack.networkSoundEventDefs.Count}, projectiles {pack.projectilePrefabs.Count}, states {pack.entityStateTypes.Count}");
}

CharacterBody body = new GameObject("Body").AddComponent<CharacterBody>();
body.baseDamage = body.baseAttackSpeed = body.baseMoveSpeed = body.baseArmor = body.baseRegen = 10f;
foreach (BuffDef buff in new[] { Buffs.GenericASPlus, Buffs.GenericDamageMinus, Buffs.GenericMSPlus, Buffs.GenericArmorMinus, Buffs.GenericRegenPlus })
{
    // A buff without canStack stays at 1 stack despite ten calls.
    for (int i = 0; i < 10; i++) body.AddBuff(buff);
}
// The unhooked method just copies each base, so any value other than 10 comes from a hook.
body.RecalculateStats();
Console.WriteLine($"10 stacks each of AS+, damage-, MS+, armor-, regen+ on base 10: attack speed {body.attackSpeed}, damage {body.damage}, move speed {body.moveSpeed}, armor {body.armor}, regen {body.regen}");

HealthComponent health = body.gameObject.AddComponent<HealthComponent>();
foreach (float damage in new[] { 100f, 30f })
{
    // Reset so each hit starts at 50; unhooked, 100 leaves -50 (dead) and 30 leaves 20 (alive).
    health.health = 50f;
    DamageInfo hit = new DamageInfo { damage = damage };
    hit.AddModdedDamageType(Buffs.Blind15s);
    health.TakeDamage(hit);
    Console.WriteLine($"marked hit of {damage} on 50 health: alive {health.alive}, blinded {body.HasBuff(DLC1Content.Buffs.Blinded)}");
}

CharacterMaster master = new GameObject("Master").AddComponent<CharacterMaster>();
CharacterBody polymorphed = master.Respawn(new Vector3(3f, 8f, 4f), Quaternion.identity);
// Awake has already run here, before master and buffDuration are set.
PolymorphBuffComponent polymorph = master.gameObject.AddComponent<PolymorphBuffComponent>();
polymorph.master = master;
polymorph.buffDuration = 2f;
int ticks = 0;
// Stops at the tick the buff appears: after 100 ticks it prints 100 * 0.02 = 2.00 s.
for (; !polymorphed.HasBuff(Buffs.Polymorphed); ticks++) MonoBehaviour.TickFixedUpdate();
Console.WriteLine($"polymorphed after {ticks * Time.fixedDeltaTime:0.00} s");
// Counted from the buff's arrival until the master reports another body.
for (ticks = 0; master.GetBody() == polymorphed; ticks++) MonoBehaviour.TickFixedUpdate();
Vector3 respawn = master.GetBody().footPosition;
Console.WriteLine($"respawned {ticks * Time.fixedDeltaTime:0.00} s later at ({respawn.x}, {respawn.y}, {respawn.z})");

// Unless a hook changes it, the text is parsed with the invariant culture, so 60.5 reads alike in
// every locale.
new RoR2.AudioManager.VolumeConVar("Volume_MSX").SetString("80");
new RoR2.AudioManager.VolumeConVar("Volume_SFX").SetString("60.5");
Console.WriteLine($"sliders set: music {VolumeController.ActualMSX}, sound {VolumeController.ActualSFX}, global {AkSoundEngine.rtpcValues["Volume_Global_SFX"]}, limit {AkSoundEngine.rtpcValues["Volume_Limit_SFX"]}; saved to {plugin.Config.ConfigFilePath}");

VolumeController fade = new GameObject("Fade").AddComponent<VolumeController>();
fade.fadeSFX = fade.fadeMSX = true;
fade.percentageToFadeTo = 0.5f;
fade.fadeOutEndTime = 2f;
fade.fadeInStartTime = 3f;
fade.fadeInEndTime = 4f;
// Unity's bool conversion ends the loop once the controller is destroyed; starting at 1 makes the
// 50th tick print 1 s.
for (ticks = 1; fade; ticks++)
{
    MonoBehaviour.TickFixedUpdate();
    if (ticks % 50 == 0) Console.WriteLine($"fade at {ticks * Time.fixedDeltaTime:0} s: music {AkSoundEngine.rtpcValues["Volume_MSX"]:0.##}, sound {AkSoundEngine.rtpcValues["Volume_SFX"]:0.##}");
}
Console.WriteLine($"fade done: music {AkSoundEngine.rtpcValues["Volume_MSX"]}, sound {AkSoundEngine.rtpcValues["Volume_SFX"]}");
Console.WriteLine($"season: {Seasons.currentSeason}");
