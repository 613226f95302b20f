// Stand-in for Wwise's AkSoundEngine: ids hashed as Wwise does, RTPC values kept by name.
using System.Collections.Generic;
using System.Text;

public static class AkSoundEngine
{
    /// <summary>Stand-in only: the last value set for each RTPC, for a run to read back.</summary>
    public static readonly Dictionary<string, float> rtpcValues = new Dictionary<string, float>();

    /// <summary>Wwise's 32-bit FNV-1 hash of the lower-cased name.</summary>
    public static uint GetIDFromString(string name)
    {
        uint hash = 2166136261;
        foreach (byte b in Encoding.UTF8.GetBytes(name.ToLowerInvariant()))
        {
            hash = (hash * 16777619) ^ b;
        }
        return hash;
    }

    public static void SetRTPCValue(string name, float value) => rtpcValues[name] = value;
}
