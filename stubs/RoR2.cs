// Stand-in for the game's assembly (RoR2): buffs, bodies, masters, health, damage, effects, the
// game's own resources, the volume console variables and content packs. Each hookable method runs
// its hooks from the On.RoR2 stand-in around the original body.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Rendering;

namespace RoR2
{
    public class EliteDef : ScriptableObject { }

    public class BuffDef : ScriptableObject
    {
        public Color buffColor;
        public bool canStack;
        public bool isDebuff;
        public EliteDef eliteDef;
        public Sprite iconSprite;
    }

    public class NetworkSoundEventDef : ScriptableObject
    {
        public uint akId;
        public string eventName;
    }

    public enum EffectIndex { Invalid = -1 }

    public class EffectComponent : MonoBehaviour
    {
        public bool applyScale;
        public EffectIndex effectIndex;
        public bool parentToReferencedTransform;
        public bool positionAtReferencedTransform;
        public string soundName;
    }

    public class VFXAttributes : MonoBehaviour
    {
        public enum VFXPriority { Low, Medium, Always }

        public VFXPriority vfxPriority;
    }

    public class DestroyOnTimer : MonoBehaviour
    {
        public float duration;
    }

    public class EffectDef
    {
        public GameObject prefab;
        public EffectComponent prefabEffectComponent;
        public string prefabName;
        public VFXAttributes prefabVfxAttributes;
        public string spawnSoundEventName;
    }

    public class CharacterModel : MonoBehaviour
    {
        public struct RendererInfo
        {
            public Material defaultMaterial;
            public Renderer renderer;
            public ShadowCastingMode defaultShadowCastingMode;
            public bool ignoreOverlays;
        }

        public RendererInfo[] baseRendererInfos;
    }

    /// <summary>The game's own resources that the plug-in names; null for any other path.</summary>
    public static class LegacyResourcesAPI
    {
        private static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            if (resources.Count == 0)
            {
                Shader standard = new Shader { name = "HGStandard" };
                resources["Shaders/Deferred/HGStandard"] = standard;
                GameObject commando = new GameObject("CommandoBody");
                GameObject model = new GameObject("mdlCommandoDualies");
                model.transform.parent = commando.transform;
                Material material = new Material { name = "matCommandoDualies", shader = standard };
                model.AddComponent<CharacterModel>().baseRendererInfos = new[] { new CharacterModel.RendererInfo { defaultMaterial = material } };
                resources["Prefabs/CharacterBodies/CommandoBody"] = commando;
                foreach (string crosshair in new[] { "Standard", "SimpleDot", "Bandit2" })
                {
                    resources["Prefabs/Crosshair/" + crosshair + "Crosshair"] = new GameObject(crosshair + "Crosshair");
                }
            }
            return resources.TryGetValue(path, out Object resource) ? resource as T : null;
        }
    }

    public class CharacterBody : MonoBehaviour
    {
        public float baseDamage, damage, baseAttackSpeed, attackSpeed, baseMoveSpeed, moveSpeed;
        public float baseArmor, armor, baseRegen, regen;
        public CharacterMaster master;

        private class TimedBuff { public BuffDef buffDef; public float timer; }

        private readonly Dictionary<BuffDef, int> buffCounts = new Dictionary<BuffDef, int>();
        private readonly List<TimedBuff> timedBuffs = new List<TimedBuff>();

        public Vector3 footPosition => transform.position;

        /// <summary>
        /// Copies each base stat and nothing more before the hooks run around it, while the game's
        /// method also adds level, item and buff effects; so here a stat differs from its base only
        /// through a hook.
        /// </summary>
        public void RecalculateStats() => On.RoR2.CharacterBody.RunRecalculateStats(self =>
        {
            self.damage = self.baseDamage;
            self.attackSpeed = self.baseAttackSpeed;
            self.moveSpeed = self.baseMoveSpeed;
            self.armor = self.baseArmor;
            self.regen = self.baseRegen;
        }, this);

        private void OnBuffFinalStackLost(BuffDef buffDef) => On.RoR2.CharacterBody.RunOnBuffFinalStackLost((self, lost) => { }, this, buffDef);

        public int GetBuffCount(BuffDef buffDef) => buffCounts.TryGetValue(buffDef, out int count) ? count : 0;

        public bool HasBuff(BuffDef buffDef) => GetBuffCount(buffDef) > 0;

        public void AddBuff(BuffDef buffDef)
        {
            if (buffDef.canStack || !HasBuff(buffDef)) buffCounts[buffDef] = GetBuffCount(buffDef) + 1;
        }

        public void RemoveBuff(BuffDef buffDef)
        {
            if (!HasBuff(buffDef)) return;
            buffCounts[buffDef]--;
            if (buffCounts[buffDef] == 0) OnBuffFinalStackLost(buffDef);
        }

        /// <summary>A buff that can't stack has its one timer restarted.</summary>
        public void AddTimedBuff(BuffDef buffDef, float duration)
        {
            if (!buffDef.canStack) timedBuffs.RemoveAll(timed => timed.buffDef == buffDef);
            AddBuff(buffDef);
            timedBuffs.Add(new TimedBuff { buffDef = buffDef, timer = duration });
        }

        private void FixedUpdate()
        {
            foreach (TimedBuff timed in timedBuffs.ToArray())
            {
                timed.timer -= Time.fixedDeltaTime;
                if (timed.timer > 0f) continue;
                timedBuffs.Remove(timed);
                RemoveBuff(timed.buffDef);
            }
        }
    }

    public class CharacterMaster : MonoBehaviour
    {
        private CharacterBody body;

        public CharacterBody GetBody() => body;

        /// <summary>The stand-in world is flat ground at height 0.</summary>
        public Vector3 CalculateSafeGroundPosition(Vector3 desiredPosition, CharacterBody characterBody) =>
            new Vector3(desiredPosition.x, 0f, desiredPosition.z);

        /// <summary>Gives this master a new body standing at footPosition; the old one is destroyed.</summary>
        public CharacterBody Respawn(Vector3 footPosition, Quaternion rotation, bool wasRevivedMidStage = false)
        {
            if (body) Destroy(body.gameObject);
            // A bare body is made, not the master's body prefab that the game spawns.
            body = new GameObject(name + "Body").AddComponent<CharacterBody>();
            body.master = this;
            body.transform.position = footPosition;
            body.transform.rotation = rotation;
            return body;
        }
    }

    public class DamageInfo
    {
        public float damage;
        internal readonly HashSet<R2API.DamageAPI.ModdedDamageType> moddedDamageTypes = new HashSet<R2API.DamageAPI.ModdedDamageType>();
    }

    public class HealthComponent : MonoBehaviour
    {
        public float health;

        public bool alive => health > 0f;

        public CharacterBody body => GetComponent<CharacterBody>();

        /// <summary>
        /// Only takes raw damage off health, while the game's method also applies armor, shields,
        /// barrier and death.
        /// </summary>
        public void TakeDamage(DamageInfo damageInfo) =>
            On.RoR2.HealthComponent.RunTakeDamage((self, info) => self.health -= info.damage, this, damageInfo);
    }

    public static class DLC1Content
    {
        public static class Buffs
        {
            public static BuffDef Blinded = new BuffDef { name = "bdBlinded" };
        }
    }

    public class AudioManager : MonoBehaviour
    {
        public class VolumeConVar
        {
            private readonly string rtpcName;

            public VolumeConVar(string rtpcName) { this.rtpcName = rtpcName; }

            public void SetString(string newValue) => On.RoR2.AudioManager.VolumeConVar.RunSetString(
                (self, value) => AkSoundEngine.SetRTPCValue(self.rtpcName, float.Parse(value, CultureInfo.InvariantCulture)), this, newValue);
        }
    }
}

namespace RoR2.ContentManagement
{
    public class NamedAssetCollection<T> : List<T>
    {
        public void Add(T[] assets) => AddRange(assets);
    }

    public class ContentPack
    {
        public string identifier;
        public NamedAssetCollection<BuffDef> buffDefs = new NamedAssetCollection<BuffDef>();
        public NamedAssetCollection<EffectDef> effectDefs = new NamedAssetCollection<EffectDef>();
        public NamedAssetCollection<NetworkSoundEventDef> networkSoundEventDefs = new NamedAssetCollection<NetworkSoundEventDef>();
        public NamedAssetCollection<GameObject> projectilePrefabs = new NamedAssetCollection<GameObject>();
        public NamedAssetCollection<System.Type> entityStateTypes = new NamedAssetCollection<System.Type>();

        public static void Copy(ContentPack src, ContentPack dest)
        {
            dest.identifier = src.identifier;
            dest.buffDefs.Add(src.buffDefs.ToArray());
            dest.effectDefs.Add(src.effectDefs.ToArray());
            dest.networkSoundEventDefs.Add(src.networkSoundEventDefs.ToArray());
            dest.projectilePrefabs.Add(src.projectilePrefabs.ToArray());
            dest.entityStateTypes.Add(src.entityStateTypes.ToArray());
        }
    }

    public class ContentPackLoadArgs
    {
        public float progress;

        public void ReportProgress(float progress) { this.progress = progress; }
    }

    public class LoadStaticContentAsyncArgs : ContentPackLoadArgs { }

    public class GetContentPackAsyncArgs : ContentPackLoadArgs
    {
        public ContentPack output = new ContentPack();
    }

    public class FinalizeAsyncArgs : ContentPackLoadArgs { }

    public interface IContentPackProvider
    {
        string identifier { get; }
        IEnumerator LoadStaticContentAsync(LoadStaticContentAsyncArgs args);
        IEnumerator GenerateContentPackAsync(GetContentPackAsyncArgs args);
        IEnumerator FinalizeAsync(FinalizeAsyncArgs args);
    }

    public static class ContentManager
    {
        public delegate void AddContentPackProviderDelegate(IContentPackProvider contentPackProvider);
        public delegate void CollectContentPackProvidersDelegate(AddContentPackProviderDelegate addContentPackProvider);

        public static event CollectContentPackProvidersDelegate collectContentPackProviders;

        /// <summary>Stand-in only: collects the providers and runs each one's three steps, as the game does at start.</summary>
        public static List<ContentPack> LoadContentPacks()
        {
            List<IContentPackProvider> providers = new List<IContentPackProvider>();
            collectContentPackProviders?.Invoke(providers.Add);
            List<ContentPack> packs = new List<ContentPack>();
            foreach (IContentPackProvider provider in providers)
            {
                GetContentPackAsyncArgs generate = new GetContentPackAsyncArgs();
                RunToEnd(provider.LoadStaticContentAsync(new LoadStaticContentAsyncArgs()));
                RunToEnd(provider.GenerateContentPackAsync(generate));
                RunToEnd(provider.FinalizeAsync(new FinalizeAsyncArgs()));
                packs.Add(generate.output);
            }
            return packs;
        }

        private static void RunToEnd(IEnumerator steps)
        {
            while (steps.MoveNext()) { }
        }
    }
}
