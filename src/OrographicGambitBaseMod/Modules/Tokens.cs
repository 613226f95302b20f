/*
 * Builds a language-token prefix from the plugin's developer prefix plus a fixed suffix.
 */
using R2API;
using UnityEngine;

namespace OrographicGambitBaseMod.Modules
{
    internal static class Tokens
    {
        internal static void AddTokens()
        {
            string prefix = OrographicGambitBasePlugin.developerPrefix + "_OROGRAPHICGAMBITBASE_";
        }
    }
}
