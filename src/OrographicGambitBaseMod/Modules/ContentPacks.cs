/*
 * Gives the game the content the modules collected. LoadStaticContentAsync copies the buff,
 * effect, network sound, projectile and entity state lists into the kept ContentPack.
 * GenerateContentPackAsync then copies that pack into the output the game passes in, and
 * FinalizeAsync has nothing to do. Each step reports full progress and ends on its first MoveNext.
 */
using RoR2.ContentManagement;
using System.Collections;

namespace OrographicGambitBaseMod.Modules
{
    /// <summary>
    /// Hands the game everything the modules gathered: buffs, effects, network sounds, projectiles
    /// and entity states.
    /// </summary>
    internal class ContentPacks : IContentPackProvider
    {
        internal ContentPack contentPack = new ContentPack();

        public string identifier => OrographicGambitBasePlugin.MODUID;

        public IEnumerator LoadStaticContentAsync(LoadStaticContentAsyncArgs args)
        {
            contentPack.identifier = identifier;
            // ToArray takes the lists as they stand now, so later additions never reach the game.
            contentPack.buffDefs.Add(Buffs.buffDefs.ToArray());
            contentPack.effectDefs.Add(Assets.effectDefs.ToArray());
            contentPack.networkSoundEventDefs.Add(Assets.networkSoundEventDefs.ToArray());
            contentPack.projectilePrefabs.Add(Projectiles.projectilePrefabs.ToArray());
            contentPack.entityStateTypes.Add(States.entityStates.ToArray());

            args.ReportProgress(1f);
            yield break;
        }

        public IEnumerator GenerateContentPackAsync(GetContentPackAsyncArgs args)
        {
            ContentPack.Copy(contentPack, args.output);
            args.ReportProgress(1f);
            yield break;
        }

        public IEnumerator FinalizeAsync(FinalizeAsyncArgs args)
        {
            args.ReportProgress(1f);
            yield break;
        }
    }
}
