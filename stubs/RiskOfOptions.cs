// Stand-in for the Risk Of Options mod: it keeps the mod icon and the options it is given, so that a
// run can see them.
using System.Collections.Generic;
using BepInEx.Configuration;
using RiskOfOptions.Options;
using UnityEngine;

namespace RiskOfOptions
{
    public static class ModSettingsManager
    {
        /// <summary>Stand-in only: what the mod was given.</summary>
        public static Sprite modIcon;
        public static readonly List<BaseOption> options = new List<BaseOption>();

        public static void SetModIcon(Sprite iconSprite) => modIcon = iconSprite;

        public static void AddOption(BaseOption option) => options.Add(option);
    }
}

namespace RiskOfOptions.Options
{
    public abstract class BaseOption { }

    public class CheckBoxOption : BaseOption
    {
        public readonly ConfigEntry<bool> configEntry;
        public readonly bool restartRequired;

        public CheckBoxOption(ConfigEntry<bool> configEntry, bool restartRequired) { this.configEntry = configEntry; this.restartRequired = restartRequired; }
    }
}
