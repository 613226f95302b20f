/*
 * These xUnit tests load the plugin once through the static Loader and then check its buffs,
 * content pack, stat scaling, the blind-on-hit damage type, polymorph, volume sliders and fades,
 * Risk Of Options registration, seasons and asset helpers. Every test shares the plugin, the
 * config file on disk, AkSoundEngine.rtpcValues and the modules' static fields, so parallel runs
 * are switched off. Tests that change a static flag or config value set it back themselves. Time
 * moves only through Loader.Tick, which runs fixed updates one by one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using OrographicGambitBaseMod;
using OrographicGambitBaseMod.Modules;
using OrographicGambitBaseMod.Modules.Components;
using R2API;
using RiskOfOptions;
using RoR2;
using RoR2.ContentManagement;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads the plugin once, as the loader does, on a first run with Risk Of Options installed.</summary>
static class Loader
{
    /// <summary>
    /// Load deletes this file before the plugin starts, so the plugin sees a first run.
    /// </summary>
    public static readonly string configPath = Path.Combine(Paths.ConfigPath, OrographicGambitBasePlugin.MODUID + ".cfg");
    /// <summary>
    /// Filled through the out parameter of Load, so it holds the sound values as they were right
    /// after loading, whatever later tests write.
    /// </summary>
    public static readonly Dictionary<string, float> rtpcsAtLoad;
    /// <summary>
    /// Runs on the first access to Loader; the JobTests constructor makes that access before every
    /// test, so the load happens exactly once.
    /// </summary>
    public static readonly OrographicGambitBasePlugin plugin = Load(out rtpcsAtLoad);

    static OrographicGambitBasePlugin Load(out Dictionary<string, float> rtpcs)
    {
        if (File.Exists(configPath)) File.Delete(configPath);
        // Registered before the component is added on the next line, so the plugin finds Risk Of
        // Options when it starts.
        Chainloader.PluginInfos["com.rune580.riskofoptions"] = new PluginInfo();
        OrographicGambitBasePlugin loaded = new GameObject("BepInEx_Manager").AddComponent<OrographicGambitBasePlugin>();
        // A separate dictionary, so later writes to rtpcValues don't change this snapshot.
        rtpcs = new Dictionary<string, float>(AkSoundEngine.rtpcValues);
        return loaded;
    }

    /// <summary>
    /// The timings in these tests treat each tick as 0.02 s: 50 ticks make one second.
    /// </summary>
    public static void Tick(int times)
    {
        for (int i = 0; i < times; i++) MonoBehaviour.TickFixedUpdate();
    }

    /// <summary>
    /// Reads through a fresh ConfigFile on the same path, so it checks what reached disk rather
    /// than the plugin's in-memory entry; a key never saved reads as the 0 default.
    /// </summary>
    public static float Saved(string key) => new ConfigFile(configPath).Bind(new ConfigDefinition("internal", key), 0f, new ConfigDescription("")).Value;
}

public class JobTests
{
    /// <summary>
    /// Touching Loader.plugin forces the one-time load before any test body runs.
    /// </summary>
    public JobTests() => Assert.NotNull(Loader.plugin);

    [Fact]
    public void LoadRegistersEverythingAndClampsFirstRunVolumes()
    {
        Assert.True(OrographicGambitBasePlugin.RiskOfOptionsInstalled);
        Assert.Equal(11, Buffs.buffDefs.Count);
        Assert.Equal("RandoArmorIcon", Buffs.GenericArmorMinus.iconSprite.name);
        // On a first run both saved volumes and all four volume values end up at 100.
        Assert.Equal(new[] { 100f, 100f }, new[] { Loader.Saved("internalFloatValue1"), Loader.Saved("internalFloatValue2") });
        Assert.All(new[] { "Volume_MSX", "Volume_SFX", "Volume_Global_SFX", "Volume_Limit_SFX" }, rtpc => Assert.Equal(100f, Loader.rtpcsAtLoad[rtpc]));
    }

    [Fact]
    public void ContentPackHoldsWhatTheModulesGathered()
    {
        // Created before the packs are loaded, and the pack is still expected to contain it.
        NetworkSoundEventDef sound = Assets.CreateNetworkSoundEventDef("Play_ValroDor_Test");
        ContentPack pack = Assert.Single(ContentManager.LoadContentPacks(), p => p.identifier == OrographicGambitBasePlugin.MODUID);
        Assert.Equal(Buffs.buffDefs, pack.buffDefs);
        Assert.Contains(sound, pack.networkSoundEventDefs);
        Assert.Equal("Play_ValroDor_Test", sound.eventName);
        Assert.Empty(pack.effectDefs);
    }

    /// <summary>
    /// Sets all five base stats to 10, adds each buff the given number of times, then recalculates
    /// so the stat fields reflect the stacks.
    /// </summary>
    static CharacterBody StackedBody(int stacks, params BuffDef[] buffs)
    {
        CharacterBody body = new GameObject("Body").AddComponent<CharacterBody>();
        body.baseDamage = body.baseAttackSpeed = body.baseMoveSpeed = body.baseArmor = body.baseRegen = 10f;
        foreach (BuffDef buff in buffs)
        {
            for (int i = 0; i < stacks; i++) body.AddBuff(buff);
        }
        body.RecalculateStats();
        return body;
    }

    [Fact]
    public void StatBuffsScaleWithStacks()
    {
        CharacterBody plus = StackedBody(5, Buffs.GenericASPlus, Buffs.GenericDamagePlus, Buffs.GenericMSPlus, Buffs.GenericArmorPlus, Buffs.GenericRegenPlus);
        CharacterBody minus = StackedBody(5, Buffs.GenericASMinus, Buffs.GenericDamageMinus, Buffs.GenericMSMinus, Buffs.GenericArmorMinus, Buffs.GenericRegenMinus);
        CharacterBody none = StackedBody(0);

        // From the base of 10 over 5 stacks: attack speed, damage and move speed gain 0.2 per
        // stack, armor 0.5 and regen 2.6, giving 10 + 5 × 2.6 = 23. Rounding to 4 places absorbs
        // float error.
        Assert.Equal(new[] { 11f, 11f, 11f, 12.5f, 23f }, new[] { plus.attackSpeed, plus.damage, plus.moveSpeed, plus.armor, plus.regen }.Select(v => MathF.Round(v, 4)));
        // Minus buffs take 0.1 per stack from attack speed, damage and move speed, 0.5 from armor
        // and 2.3 from regen, so regen goes below zero: 10 − 11.5 = −1.5.
        Assert.Equal(new[] { 9.5f, 9.5f, 9.5f, 7.5f, -1.5f }, new[] { minus.attackSpeed, minus.damage, minus.moveSpeed, minus.armor, minus.regen }.Select(v => MathF.Round(v, 4)));
        Assert.Equal(new[] { 10f, 10f, 10f, 10f, 10f }, new[] { none.attackSpeed, none.damage, none.moveSpeed, none.armor, none.regen });
    }

    /// <summary>
    /// The target starts at 50 health; only a marked hit carries the Blind15s damage type.
    /// </summary>
    static CharacterBody Hit(float damage, bool marked)
    {
        HealthComponent health = new GameObject("Target").AddComponent<HealthComponent>();
        health.gameObject.AddComponent<CharacterBody>();
        health.health = 50f;
        DamageInfo hit = new DamageInfo { damage = damage };
        if (marked) hit.AddModdedDamageType(Buffs.Blind15s);
        health.TakeDamage(hit);
        return health.body;
    }

    [Fact]
    public void MarkedHitBlindsASurvivorFor15Seconds()
    {
        CharacterBody body = Hit(10f, true);
        // 50 − 10 leaves the target alive at 40.
        Assert.Equal(40f, body.GetComponent<HealthComponent>().health);
        // 740 ticks is 14.8 s, so the blind is still on; 20 more ticks reach 15.2 s and it is
        // gone.
        Loader.Tick(740);
        Assert.True(body.HasBuff(DLC1Content.Buffs.Blinded));
        Loader.Tick(20);
        Assert.False(body.HasBuff(DLC1Content.Buffs.Blinded));

        // 60 damage kills the 50-health target, so no blind is applied; an unmarked hit never
        // blinds.
        Assert.False(Hit(60f, true).HasBuff(DLC1Content.Buffs.Blinded));
        Assert.False(Hit(10f, false).HasBuff(DLC1Content.Buffs.Blinded));
    }

    /// <summary>
    /// The body spawns at height 7, and buffDuration is 0.5 s.
    /// </summary>
    static CharacterMaster Polymorph(bool permanent, out CharacterBody body, out PolymorphBuffComponent component)
    {
        CharacterMaster master = new GameObject("Master").AddComponent<CharacterMaster>();
        body = master.Respawn(new Vector3(2f, 7f, 3f), Quaternion.identity);
        component = master.gameObject.AddComponent<PolymorphBuffComponent>();
        component.master = master;
        component.permanent = permanent;
        component.buffDuration = 0.5f;
        return master;
    }

    [Fact]
    public void PolymorphAfterASecondThenRespawnOnTheGround()
    {
        CharacterMaster master = Polymorph(false, out CharacterBody body, out PolymorphBuffComponent component);
        // 48 ticks is 0.96 s, just short of the one-second delay; after 51 ticks (1.02 s) the buff
        // is on.
        Loader.Tick(48);
        Assert.False(body.HasBuff(Buffs.Polymorphed));
        Loader.Tick(3);
        Assert.True(body.HasBuff(Buffs.Polymorphed));
        // Unity's bool conversion is false for a destroyed object, so this checks that the
        // component removed itself once it applied the buff.
        Assert.False(component);
        // 30 more ticks (0.6 s) pass the 0.5 s duration. The master then has a new body at the
        // same x and z but at height 0.
        Loader.Tick(30);
        Assert.NotSame(body, master.GetBody());
        Assert.Equal(new Vector3(2f, 0f, 3f), master.GetBody().footPosition);

        master = Polymorph(true, out body, out _);
        // With permanent set, 4 s later the first body is still polymorphed and still the master's
        // body.
        Loader.Tick(200);
        Assert.True(body.HasBuff(Buffs.Polymorphed));
        Assert.Same(body, master.GetBody());
    }

    [Fact]
    public void SlidersReachTheControllerTheSoundRtpcsAndTheSavedConfig()
    {
        // The slider strings are parsed while the current culture uses a decimal comma, and the
        // results must still be 42.5 and 37.5. The finally block restores the culture for other
        // tests.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo decimalComma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        decimalComma.NumberFormat.NumberDecimalSeparator = ",";
        CultureInfo.CurrentCulture = decimalComma;
        try
        {
            new RoR2.AudioManager.VolumeConVar("Volume_MSX").SetString("42.5");
            new RoR2.AudioManager.VolumeConVar("Volume_SFX").SetString("37.5");
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        Assert.Equal(new[] { 42.5f, 37.5f }, new[] { VolumeController.ActualMSX, VolumeController.ActualSFX });
        Assert.Equal(new[] { 42.5f, 37.5f }, new[] { Loader.Saved("internalFloatValue1"), Loader.Saved("internalFloatValue2") });
        // The SFX value is also copied to the global and limit values.
        Assert.Equal(new[] { 37.5f, 37.5f }, new[] { AkSoundEngine.rtpcValues["Volume_Global_SFX"], AkSoundEngine.rtpcValues["Volume_Limit_SFX"] });
    }

    [Fact]
    public void VolumeFadesOutAndBackAndRestoresOnDestroy()
    {
        // Reset first, because the slider test may have left other volumes and test order isn't
        // fixed.
        VolumeController.ActualMSX = VolumeController.ActualSFX = 100f;
        VolumeController fade = new GameObject("Fade").AddComponent<VolumeController>();
        fade.fadeMSX = fade.fadeSFX = true;
        fade.percentageToFadeTo = 0.5f;
        fade.fadeOutEndTime = 2f;
        fade.fadeInStartTime = 3f;
        fade.fadeInEndTime = 4f;
        // 1 s into a fade from 100 to 50 that ends at 2 s gives 75. After 2.5 s the volume holds
        // at 50. At 3.5 s it is halfway back between 3 s and 4 s, so 75 again.
        Loader.Tick(50);
        Assert.Equal(75f, AkSoundEngine.rtpcValues["Volume_SFX"], 0.01f);
        Assert.Equal(75f, AkSoundEngine.rtpcValues["Volume_MSX"], 0.01f);
        Loader.Tick(75);
        Assert.Equal(50f, AkSoundEngine.rtpcValues["Volume_SFX"], 0.01f);
        Loader.Tick(50);
        Assert.Equal(75f, AkSoundEngine.rtpcValues["Volume_MSX"], 0.01f);
        // Checked with no tick in between, so the volumes return to 100 at once when the component
        // is destroyed.
        UnityEngine.Object.Destroy(fade);
        Assert.Equal(new[] { 100f, 100f }, new[] { AkSoundEngine.rtpcValues["Volume_MSX"], AkSoundEngine.rtpcValues["Volume_SFX"] });
    }

    [Fact]
    public void RiskOfOptionsGetsIconAndCheckboxOnlyWhenInstalled()
    {
        var checkBox = Assert.IsType<RiskOfOptions.Options.CheckBoxOption>(ModSettingsManager.options.Single());
        Assert.Same(OrographicGambitBaseMod.Modules.Config.seasonalEvents, checkBox.configEntry);
        Assert.Same(Buffs.Polymorphed.iconSprite, ModSettingsManager.modIcon);

        // The flag is set back before the asserts, so a failing assert can't leave it false for
        // other tests.
        OrographicGambitBasePlugin.RiskOfOptionsInstalled = false;
        ModSettingsManager.options.Clear();
        ModSettingsManager.modIcon = null;
        OrographicGambitBaseMod.Modules.Config.ReadConfig();
        OrographicGambitBasePlugin.RiskOfOptionsInstalled = true;
        Assert.Empty(ModSettingsManager.options);
        Assert.Null(ModSettingsManager.modIcon);
    }

    [Fact]
    public void SeasonFollowsTheMonthOnlyWhenEnabled()
    {
        int month = DateTime.Now.Month;
        // December to February is winter, up to May spring, up to August summer, and the rest
        // autumn; April, for example, gives spring.
        Seasons.Season expected = month <= 2 || month == 12 ? Seasons.Season.Winter : month <= 5 ? Seasons.Season.Spring : month <= 8 ? Seasons.Season.Summer : Seasons.Season.Autumn;
        Assert.Equal(expected, Seasons.currentSeason);

        // With the option off, Initialise picks None. The value is then restored and Initialise
        // runs again, so the month rule applies again.
        OrographicGambitBaseMod.Modules.Config.seasonalEvents.Value = false;
        Seasons.Initialise();
        OrographicGambitBaseMod.Modules.Config.seasonalEvents.Value = true;
        Assert.Equal(Seasons.Season.None, Seasons.currentSeason);
        Seasons.Initialise();
    }

    static T AddChild<T>(GameObject parent) where T : Renderer, new()
    {
        T renderer = new GameObject("Child").AddComponent<T>();
        renderer.transform.parent = parent.transform;
        renderer.material = new Material { name = "Bare" };
        return renderer;
    }

    [Fact]
    public void AssetHelpersBuildOnTheGameTemplate()
    {
        // The template is the first default material of Commando's model.
        Material template = LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<CharacterModel>().baseRendererInfos[0].defaultMaterial;
        Material myst = Assets.CreateMaterial("MystMat", 5f);
        Assert.NotSame(template, myst);
        // The new material gets its name and a white emission color, and the template's color
        // stays at default.
        Assert.Equal(("MystMat", Color.white), (myst.name, myst.GetColor("_EmColor")));
        Assert.Equal(default, template.GetColor("_EmColor"));
        Assert.NotSame(template, Assets.CreateMaterial("NoSuchMat"));

        GameObject model = new GameObject("Model");
        MeshRenderer[] meshes = { AddChild<MeshRenderer>(model), AddChild<MeshRenderer>(model) };
        AddChild<SkinnedMeshRenderer>(model);
        CharacterModel.RendererInfo[] infos = Assets.SetupRendererInfos(model);
        // Only the two mesh renderers are returned, in child order; the skinned renderer is left
        // out.
        Assert.Equal(meshes, infos.Select(info => info.renderer));
        Assert.All(infos, info => Assert.Equal(("Bare", ShadowCastingMode.On), (info.defaultMaterial.name, info.defaultShadowCastingMode)));
        Assets.ConvertAllRenderersToHopooShader(model);
        // Every renderer, skinned ones included, gets the hotpoo shader and keeps its material
        // name.
        Assert.All(model.GetComponentsInChildren<Renderer>(), renderer => Assert.Equal(("Bare", Assets.hotpoo), (renderer.material.name, renderer.material.shader)));

        Assert.NotNull(Assets.LoadCrosshair("Standard"));
        Assert.Null(Assets.LoadCrosshair("NoSuch"));
    }

    [Fact]
    public void AppendAddsTheListAfterTheOldItems()
    {
        int[] array = { 1, 2 };
        ArrayHelper.Append(ref array, new List<int> { 3, 4 });
        Assert.Equal(new[] { 1, 2, 3, 4 }, array);
        // An empty list gives a delegate that returns the input items unchanged.
        Assert.Equal(new[] { 1, 2 }, ArrayHelper.AppendDel(new List<int>())(new[] { 1, 2 }));
    }
}
