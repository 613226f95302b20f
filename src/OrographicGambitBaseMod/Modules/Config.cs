/*
 * Binds the mod's config entries to the plugin's config file and, when RiskOfOptions is present,
 * shows the seasonal toggle in its settings menu. ReadConfig needs
 * OrographicGambitBasePlugin.instance to be set, and it needs the asset bundle loaded for the menu
 * icon.
 */
using BepInEx.Configuration;
using UnityEngine;

namespace OrographicGambitBaseMod.Modules
{
    public static class Config
    {

        public static ConfigEntry<float> internalFloatValueMSX;

        public static ConfigEntry<float> internalFloatValueSFX;

        public static ConfigEntry<bool> seasonalEvents;

        public static void ReadConfig()
        {
            seasonalEvents = OrographicGambitBasePlugin.instance.Config.Bind(new ConfigDefinition("Seasonal", "Enable Seasonal Events"), true, new ConfigDescription("Sets whether seasonal events should happen for House and Myst"));

            // The two internal values hold the last music and sound volumes. Their 99999 default
            // is brought down to 100 by the plugin at start.
            internalFloatValueMSX = OrographicGambitBasePlugin.instance.Config.Bind<float>(new ConfigDefinition("internal", "internalFloatValue1"), 99999f, new ConfigDescription("Don't touch this, everything that is supposed to be configured in this mod can be configured in-game with the RiskOfOptions mod"));

            internalFloatValueSFX = OrographicGambitBasePlugin.instance.Config.Bind<float>(new ConfigDefinition("internal", "internalFloatValue2"), 99999f, new ConfigDescription("Don't touch this, everything that is supposed to be configured in this mod can be configured in-game with the RiskOfOptions mod2"));

            if (OrographicGambitBasePlugin.RiskOfOptionsInstalled)
            {
                SetUpRiskOfOptions();
            }

        }

        /// <summary>
        /// Kept out of line so that RiskOfOptions types are only resolved if this method actually
        /// runs, which lets the mod load without that optional dependency.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void SetUpRiskOfOptions()
        {
            RiskOfOptions.ModSettingsManager.SetModIcon(Assets.mainAssetBundle.LoadAsset<Sprite>("Polymorphed"));

            RiskOfOptions.ModSettingsManager.AddOption(new RiskOfOptions.Options.CheckBoxOption(seasonalEvents, true));
        }

    }
}
