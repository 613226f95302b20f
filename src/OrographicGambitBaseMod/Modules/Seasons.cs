using System;

namespace OrographicGambitBaseMod.Modules
{
    /// <summary>
    /// The current season, for the sister plug-ins to read; None while seasonal events are off.
    /// </summary>
    public static class Seasons
    {
        public enum Season { None, Winter, Spring, Summer, Autumn }

        public static Season currentSeason = Season.None;

        internal static void Initialise()
        {
            // December, January and February give 0 here, so each run of three months after that
            // is the next season.
            currentSeason = Config.seasonalEvents.Value ? (Season)(1 + DateTime.Now.Month % 12 / 3) : Season.None;
        }
    }
}
