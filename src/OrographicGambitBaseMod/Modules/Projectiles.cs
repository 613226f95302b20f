using System.Collections.Generic;
using UnityEngine;

namespace OrographicGambitBaseMod.Modules
{
    internal static class Projectiles
    {
        /// <summary>
        /// Every projectile prefab kept here is registered through the content pack.
        /// </summary>
        internal static List<GameObject> projectilePrefabs = new List<GameObject>();

        internal static void RegisterProjectiles()
        {
            // This base mod defines no projectiles of its own.
        }
    }
}
