using System;
using System.Collections.Generic;

namespace OrographicGambitBaseMod.Modules
{
    internal static class States
    {
        /// <summary>
        /// Every entity state type kept here is registered through the content pack.
        /// </summary>
        internal static List<Type> entityStates = new List<Type>();

        internal static void RegisterStates()
        {
            // This base mod defines no states of its own.
        }
    }
}
