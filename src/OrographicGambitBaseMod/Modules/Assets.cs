/*
 * Loads the mod's embedded asset bundle and builds rendering, icon, effect, sound and material
 * assets from it and from the game's own resources. PopulateAssets must run before anything that
 * reads mainAssetBundle, because the loaders and CreateMaterial use it without checking. Sound and
 * effect definitions made here are not registered directly; they are appended to the shared
 * networkSoundEventDefs and effectDefs lists. Materials are built by cloning a game material and
 * copying selected properties from a bundle material of the same name.
 */
using RoR2;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Rendering;

namespace OrographicGambitBaseMod.Modules
{
    internal static class Assets
    {
        internal static AssetBundle mainAssetBundle;

        internal static GameObject trackerPrefab;
        internal static GameObject trackerAllyPrefab;
        internal static GameObject trackerSubPrefab;

        public static Material commandoMat;

        internal static List<NetworkSoundEventDef> networkSoundEventDefs = new List<NetworkSoundEventDef>();
        internal static List<EffectDef> effectDefs = new List<EffectDef>();

        /// <summary>
        /// Resolved once when the class is first touched, and every renderer converted below is
        /// given this same shader.
        /// </summary>
        public static Shader hotpoo = LegacyResourcesAPI.Load<Shader>("Shaders/Deferred/HGStandard");

        internal static void PopulateAssets()
        {
            // The null check makes repeated calls harmless, since the embedded resource is only
            // read the first time.
            if (mainAssetBundle == null)
            {
                using (Stream assetStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("OrographicGambitBaseMod.ogbaseassetsvalrodor"))
                {
                    mainAssetBundle = AssetBundle.LoadFromStream(assetStream);
                }
            }
        }

        internal static NetworkSoundEventDef CreateNetworkSoundEventDef(string eventName)
        {
            NetworkSoundEventDef soundEventDef = ScriptableObject.CreateInstance<NetworkSoundEventDef>();
            // The sound engine's ID is computed from the event name string, so akId and eventName
            // stay in agreement.
            soundEventDef.akId = AkSoundEngine.GetIDFromString(eventName);
            soundEventDef.eventName = eventName;

            networkSoundEventDefs.Add(soundEventDef);

            return soundEventDef;
        }

        internal static void ConvertAllRenderersToHopooShader(GameObject objectToConvert)
        {
            // Reading material gives each renderer its own material instance, so swapping the
            // shader does not alter materials shared with other objects; renderers without a
            // material are skipped.
            foreach (MeshRenderer meshRenderer in objectToConvert.GetComponentsInChildren<MeshRenderer>())
            {
                if (meshRenderer)
                {
                    if (meshRenderer.material)
                    {
                        meshRenderer.material.shader = hotpoo;
                    }
                }
            }

            foreach (SkinnedMeshRenderer skinnedMeshRenderer in objectToConvert.GetComponentsInChildren<SkinnedMeshRenderer>())
            {
                if (skinnedMeshRenderer)
                {
                    if (skinnedMeshRenderer.material)
                    {
                        skinnedMeshRenderer.material.shader = hotpoo;
                    }
                }
            }
        }

        /// <summary>
        /// Only MeshRenderers are listed, not SkinnedMeshRenderers, with one entry per renderer in
        /// child order. Each entry keeps the renderer's current material, casts shadows and accepts
        /// overlays.
        /// </summary>
        internal static CharacterModel.RendererInfo[] SetupRendererInfos(GameObject obj)
        {
            MeshRenderer[] meshes = obj.GetComponentsInChildren<MeshRenderer>();
            CharacterModel.RendererInfo[] rendererInfos = new CharacterModel.RendererInfo[meshes.Length];

            for (int i = 0; i < meshes.Length; i++)
            {
                rendererInfos[i] = new CharacterModel.RendererInfo
                {
                    defaultMaterial = meshes[i].material,
                    renderer = meshes[i],
                    defaultShadowCastingMode = ShadowCastingMode.On,
                    ignoreOverlays = false
                };
            }

            return rendererInfos;
        }

        internal static Texture LoadCharacterIcon(string characterName)
        {
            // Asset names follow a fixed pattern, so a character named Foo looks for texFooIcon in
            // the bundle.
            return mainAssetBundle.LoadAsset<Texture>("tex" + characterName + "Icon");
        }

        internal static GameObject LoadCrosshair(string crosshairName)
        {
            // Reads from the game's own resources rather than the bundle, so the name Foo resolves
            // to Prefabs/Crosshair/FooCrosshair.
            return LegacyResourcesAPI.Load<GameObject>("Prefabs/Crosshair/" + crosshairName + "Crosshair");
        }

        private static GameObject LoadEffect(string resourceName, string soundName = "", bool parentToTransform = false, float effectDuration = 20f)
        {
            GameObject newEffect = mainAssetBundle.LoadAsset<GameObject>(resourceName);

            // The effect destroys itself after effectDuration seconds (20 by default) and is given
            // a network identity and an always-shown VFX priority.
            newEffect.AddComponent<DestroyOnTimer>().duration = effectDuration;
            newEffect.AddComponent<NetworkIdentity>();
            newEffect.AddComponent<VFXAttributes>().vfxPriority = VFXAttributes.VFXPriority.Always;

            EffectComponent effect = newEffect.AddComponent<EffectComponent>();
            effect.applyScale = false;
            // The index is left Invalid here; the prefab is tracked instead through the EffectDef
            // added below.
            effect.effectIndex = EffectIndex.Invalid;
            effect.parentToReferencedTransform = parentToTransform;
            effect.positionAtReferencedTransform = true;
            effect.soundName = soundName;

            AddNewEffectDef(newEffect, soundName);

            return newEffect;
        }

        private static void AddNewEffectDef(GameObject effectPrefab, string soundName = "")
        {
            EffectDef newEffectDef = new EffectDef();
            newEffectDef.prefab = effectPrefab;
            // Reads back the EffectComponent and VFXAttributes, so the prefab must already carry
            // both, as LoadEffect ensures before calling this.
            newEffectDef.prefabEffectComponent = effectPrefab.GetComponent<EffectComponent>();
            newEffectDef.prefabName = effectPrefab.name;
            newEffectDef.prefabVfxAttributes = effectPrefab.GetComponent<VFXAttributes>();
            newEffectDef.spawnSoundEventName = soundName;

            effectDefs.Add(newEffectDef);
        }

        public static Material CreateMaterial(string materialName, float emission, Color emissionColor, float normalStrength = 0f)
        {
            // The template is fetched once and cached: it is the first renderer material of the
            // game's Commando body.
            if (!commandoMat) commandoMat = LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<CharacterModel>().baseRendererInfos[0].defaultMaterial;

            // Cloning leaves the template untouched, and each call returns a new material.
            Material mat = Object.Instantiate<Material>(commandoMat);
            Material tempMat = mainAssetBundle.LoadAsset<Material>(materialName);

            // When the bundle has no material of that name, a plain copy of the template is returned.
            if (!tempMat) return mat;

            mat.name = materialName;
            // Base colour and albedo come from the bundle material, while emission colour,
            // emission strength and normal strength come from the arguments. The bundle's
            // _EmissionMap feeds the clone's _EmTex.
            mat.SetColor("_Color", tempMat.GetColor("_Color"));
            mat.SetTexture("_MainTex", tempMat.GetTexture("_MainTex"));
            mat.SetColor("_EmColor", emissionColor);
            mat.SetFloat("_EmPower", emission);
            mat.SetTexture("_EmTex", tempMat.GetTexture("_EmissionMap"));
            mat.SetFloat("_NormalStrength", normalStrength);

            return mat;
        }

        public static Material CreateMaterial(string materialName, float emission = 0f)
        {
            // Shortcut with a white emission colour and no normal strength, so
            // CreateMaterial(name) gives a material with zero emission.
            return CreateMaterial(materialName, emission, Color.white, 0f);
        }
    }
}
