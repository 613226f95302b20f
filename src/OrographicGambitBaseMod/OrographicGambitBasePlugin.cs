/*
 * Entry point: on load it records which optional mods are present, then builds assets, config,
 * states, buffs, projectiles, text and seasonal content in a set order, and hands a content pack
 * provider to the game. It then restores the saved music and sound volumes into the sound engine
 * and installs hooks. The hooks apply the stacking stat buffs after the game computes stats, blind
 * targets hit by the custom damage type, save volume changes back to config, and respawn a body
 * when its polymorph ends.
 */
using BepInEx;
using R2API.Utils;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using OrographicGambitBaseMod.Modules;
using RoR2.ContentManagement;
using R2API;

namespace OrographicGambitBaseMod
{
    /// <summary>
    /// Declares the hard and soft dependencies and requires every player to run the same mod
    /// version.
    /// </summary>
    [BepInDependency("com.bepis.r2api", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.rune580.riskofoptions", BepInDependency.DependencyFlags.SoftDependency)]
    [R2APISubmoduleDependency(nameof(PrefabAPI), nameof(LanguageAPI), nameof(SoundAPI), "NetworkingAPI", nameof(ItemAPI), nameof(DamageAPI))]
    [NetworkCompatibility(CompatibilityLevel.EveryoneMustHaveMod, VersionStrictness.EveryoneNeedSameModVersion)]
    [BepInPlugin(MODUID, MODNAME, MODVERSION)]
    public class OrographicGambitBasePlugin : BaseUnityPlugin
    {
        public const string MODUID = "com.ValroDor.OrographicGambitBaseMod";
        public const string MODNAME = "OrographicGambitBaseMod";
        public const string MODVERSION = "1.0.8";

        // a prefix for name tokens to prevent conflicts- please capitalize all name tokens for convention
        public const string developerPrefix = "VALRODOR";

        /// <summary>
        /// Set once in Awake from the loaded plugin list, so later code can check these flags
        /// instead of probing again.
        /// </summary>
        public static bool scepterInstalled = false;
        public static bool scrollableLobbyInstalled = false;
        public static bool RiskOfOptionsInstalled = false;
        public static bool EmotesAPIInstalled = false;
        public static bool KKArenaInstalled = false;

        public static OrographicGambitBasePlugin instance;

        private void Awake()
        {
            // Set first, because Config.ReadConfig binds through this instance.
            instance = this;

            if (BepInEx.Bootstrap.Chainloader.PluginInfos.ContainsKey("com.DestroyedClone.AncientScepter")) scepterInstalled = true;
            if (BepInEx.Bootstrap.Chainloader.PluginInfos.ContainsKey("com.KingEnderBrine.ScrollableLobbyUI")) scrollableLobbyInstalled = true;
            if (BepInEx.Bootstrap.Chainloader.PluginInfos.ContainsKey("com.rune580.riskofoptions")) RiskOfOptionsInstalled = true;
            if (BepInEx.Bootstrap.Chainloader.PluginInfos.ContainsKey("com.weliveinasociety.CustomEmotesAPI")) EmotesAPIInstalled = true;
            if (BepInEx.Bootstrap.Chainloader.PluginInfos.ContainsKey("com.Kingpinush.KingKombatArena")) KKArenaInstalled = true;

            // Assets come before config and buffs, since both load sprites from the bundle.
            Modules.Assets.PopulateAssets();

            //Config
            Modules.Config.ReadConfig();

            //This came with the template. It makes sure all states one might make/need have been registered before the game is in a point where they could start being used.
            Modules.States.RegisterStates();
            // Buffs. This is a little different from how most tutorials/other modders do it because I like making clean and easy to use/read code for myself.
            Modules.Buffs.RegisterBuffs();

            Modules.Projectiles.RegisterProjectiles();

            //Lets you work with language tokens
            Modules.Tokens.AddTokens();
            Modules.Seasons.Initialise();

            ContentManager.collectContentPackProviders += ContentManager_collectContentPackProviders;

            // Clamps the saved volumes to 100, so on a first run the 99999 default becomes 100.
            if (Modules.Config.internalFloatValueMSX.Value > 100f)
            {
                Modules.Config.internalFloatValueMSX.Value = 100f;
            }

            if (Modules.Config.internalFloatValueSFX.Value > 100f)
            {
                Modules.Config.internalFloatValueSFX.Value = 100f;
            }

            Modules.Components.VolumeController.ActualMSX = Modules.Config.internalFloatValueMSX.Value;

            Modules.Components.VolumeController.ActualSFX = Modules.Config.internalFloatValueSFX.Value;

            // Both sound RTPCs, plus the global and limit SFX channels, start at the saved values.
            AkSoundEngine.SetRTPCValue("Volume_MSX", Modules.Components.VolumeController.ActualMSX);
            AkSoundEngine.SetRTPCValue("Volume_SFX", Modules.Components.VolumeController.ActualSFX);
            AkSoundEngine.SetRTPCValue("Volume_Global_SFX", Modules.Components.VolumeController.ActualSFX);
            AkSoundEngine.SetRTPCValue("Volume_Limit_SFX", Modules.Components.VolumeController.ActualSFX);

            Hook();         

        }

        private void ContentManager_collectContentPackProviders(ContentManager.AddContentPackProviderDelegate addContentPackProvider)
        {
            // Called when the game gathers content, and adds the mod's ContentPacks.
            addContentPackProvider(new ContentPacks());
        }

        private void Start()
        {



        }

        private void Hook()
        {

            // On-hooks wrap the game methods, and each handler below calls orig first and then
            // adds its own effect.
            On.RoR2.CharacterBody.RecalculateStats += CharacterBody_RecalculateStats;
            On.RoR2.CharacterBody.OnBuffFinalStackLost += CharacterBody_OnBuffFinalStackLost;

            On.RoR2.AudioManager.VolumeConVar.SetString += VolumeConVar_SetString;
            On.RoR2.HealthComponent.TakeDamage += HealthComponent_TakeDamage;
        }
        /// <summary>
        /// Runs after the game's own stat pass, so these adjustments apply to its final values.
        /// Plus buffs give 2% per stack and Minus buffs 1%, applied as multipliers, while armor
        /// moves by a flat 0.5 per stack.
        /// </summary>
        private void CharacterBody_RecalculateStats(On.RoR2.CharacterBody.orig_RecalculateStats orig, CharacterBody self)
        {
            orig(self);
            if (self)
            {
                if (self.HasBuff(Modules.Buffs.GenericArmorPlus))
                {
                    self.armor += 0.5f * self.GetBuffCount(Modules.Buffs.GenericArmorPlus);
                }

                if (self.HasBuff(Modules.Buffs.GenericArmorMinus))
                {
                    self.armor -= 0.5f * self.GetBuffCount(Modules.Buffs.GenericArmorMinus);
                }

                if (self.HasBuff(Modules.Buffs.GenericASPlus))
                {
                    // For example, 5 stacks multiply attack speed by 1.10, while 5 Minus stacks
                    // multiply it by 0.95.
                    self.attackSpeed *= 1 + (0.02f * self.GetBuffCount(Modules.Buffs.GenericASPlus));
                }

                if (self.HasBuff(Modules.Buffs.GenericASMinus))
                {
                    self.attackSpeed *= 1 - (0.01f * self.GetBuffCount(Modules.Buffs.GenericASMinus));
                }

                if (self.HasBuff(Modules.Buffs.GenericDamagePlus))
                {
                    self.damage *= 1 + (0.02f * self.GetBuffCount(Modules.Buffs.GenericDamagePlus));
                }

                if (self.HasBuff(Modules.Buffs.GenericDamageMinus))
                {
                    self.damage *= 1 - (0.01f * self.GetBuffCount(Modules.Buffs.GenericDamageMinus));
                }

                if (self.HasBuff(Modules.Buffs.GenericMSPlus))
                {
                    self.moveSpeed *= 1 + (0.02f * self.GetBuffCount(Modules.Buffs.GenericMSPlus));
                }

                if (self.HasBuff(Modules.Buffs.GenericMSMinus))
                {
                    self.moveSpeed *= 1 - (0.01f * self.GetBuffCount(Modules.Buffs.GenericMSMinus));
                }

                if (self.HasBuff(Modules.Buffs.GenericRegenPlus))
                {
                    // Adds base regen times (1 + 0.06 per stack), so 2 stacks add 1.12 times base
                    // regen; Minus subtracts base regen times (1 + 0.03 per stack).
                    self.regen += (self.baseRegen * (1f + (0.06f * self.GetBuffCount(Modules.Buffs.GenericRegenPlus))));
                }

                if (self.HasBuff(Modules.Buffs.GenericRegenMinus))
                {
                    self.regen -= (self.baseRegen * (1f + (0.03f * self.GetBuffCount(Modules.Buffs.GenericRegenMinus))));
                }

            }
        }

        private void HealthComponent_TakeDamage(On.RoR2.HealthComponent.orig_TakeDamage orig, HealthComponent self, DamageInfo info)
        {

            orig(self, info);
            // Checked after the hit resolves, so a target killed by the hit gets no blind, while
            // survivors get Blinded for 15 seconds.
            if (self.alive && DamageAPI.HasModdedDamageType(info, Modules.Buffs.Blind15s)) 
            {
                self.body.AddTimedBuff(RoR2.DLC1Content.Buffs.Blinded, 15f);
            }
            
        }


        private void VolumeConVar_SetString(On.RoR2.AudioManager.VolumeConVar.orig_SetString orig, RoR2.AudioManager.VolumeConVar self, string newValue)
        {
            orig(self, newValue);

            // The ConVar's RTPC name is read by reflection, and only music and sound volume are
            // tracked. Each change is saved to config so that Awake restores it on the next start.
            if(R2API.Utils.Reflection.GetFieldValue<string>(self, "rtpcName") == "Volume_MSX")
            {
                Modules.Components.VolumeController.ActualMSX = float.Parse(newValue, System.Globalization.CultureInfo.InvariantCulture);
                Modules.Config.internalFloatValueMSX.Value = float.Parse(newValue, System.Globalization.CultureInfo.InvariantCulture);

            }
            if (R2API.Utils.Reflection.GetFieldValue<string>(self, "rtpcName") == "Volume_SFX")
            {
                Modules.Components.VolumeController.ActualSFX = float.Parse(newValue, System.Globalization.CultureInfo.InvariantCulture);
                Modules.Config.internalFloatValueSFX.Value = float.Parse(newValue, System.Globalization.CultureInfo.InvariantCulture);
                // The SFX setting also drives the global and limit channels, matching the values
                // pushed in Awake.
                AkSoundEngine.SetRTPCValue("Volume_Global_SFX", float.Parse(newValue, System.Globalization.CultureInfo.InvariantCulture));
                AkSoundEngine.SetRTPCValue("Volume_Limit_SFX", float.Parse(newValue, System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        private void CharacterBody_OnBuffFinalStackLost(On.RoR2.CharacterBody.orig_OnBuffFinalStackLost orig, CharacterBody self, BuffDef buffDef)
        {
            orig(self, buffDef);

            // When the last Polymorphed stack ends, the body's master respawns at a safe ground
            // spot near the body's feet and keeps its facing.
            if (buffDef == Modules.Buffs.Polymorphed)
            {
                Vector3 position = self.master.CalculateSafeGroundPosition(self.footPosition, self);

                self.master.Respawn(position, self.transform.rotation, false);
            }
        }
    }
}
