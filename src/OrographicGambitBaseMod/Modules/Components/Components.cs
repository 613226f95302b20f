/*
 * Unity components for gameplay and audio effects. PolymorphBuffComponent waits about one second,
 * gives the Polymorphed buff to its master's body, either timed or permanent, and then removes
 * itself. VolumeController fades the Wwise SFX and music RTPCs down to a fraction of their stored
 * levels and back up as its own age advances. When it is destroyed, it restores the stored levels.
 */
using RoR2;
using UnityEngine;

namespace OrographicGambitBaseMod.Modules.Components
{
    public class PolymorphBuffComponent : MonoBehaviour
    {
        public CharacterMaster master;

        public bool permanent = false;
        public float buffDuration = 60;

        /// <summary>
        /// Starting at 1 delays the buff by about one second of fixed updates, so master and its
        /// body must exist by then.
        /// </summary>
        private float timer = 1;
        private bool activated = false;

        private void FixedUpdate()
        {
            timer -= Time.fixedDeltaTime;
            if (timer < 0)
            {
                if (!activated)
                {
                    activated = true;

                    if (!permanent)
                    {
                        master.GetBody().AddTimedBuff(OrographicGambitBaseMod.Modules.Buffs.Polymorphed, buffDuration);
                    }
                    else
                    {
                        master.GetBody().AddBuff(OrographicGambitBaseMod.Modules.Buffs.Polymorphed);
                    }
                }

                // Removing the component right after activation means the buff is applied once per
                // component.
                Destroy(this);
            }
        }
    }

    public class VolumeController : MonoBehaviour
    {
        /// <summary>
        /// Static, so every VolumeController shares them and OnDestroy writes them back as the
        /// levels to restore.
        /// </summary>
        public static float ActualMSX;
        public static float ActualSFX;

        public float fadeOutStartTime = 0;
        public float fadeOutEndTime = 0;
        public float fadeInStartTime = 0;
        public float fadeInEndTime = 0;

        public float percentageToFadeTo = 0;

        private float fixedAge;

        public bool fadeMSX = false;
        public bool fadeSFX = false;

        private void OnDestroy()
        {
            AkSoundEngine.SetRTPCValue("Volume_SFX", ActualSFX);
            AkSoundEngine.SetRTPCValue("Volume_MSX", ActualMSX);
        }

        private void FixedUpdate()
        {
            fixedAge += Time.fixedDeltaTime;

            if (fadeSFX)
            {
                if (fixedAge < fadeOutEndTime)
                {
                    // Example: with ActualSFX 100, percentageToFadeTo 0.2 and a fade-out from 0 to
                    // 2, an age of 1 gives 60.
                    AkSoundEngine.SetRTPCValue("Volume_SFX", AnimationCurve.Linear(fadeOutStartTime, ActualSFX, fadeOutEndTime, ActualSFX * percentageToFadeTo).Evaluate(fixedAge));
                }
                else
                {
                    // Once the age reaches fadeOutEndTime, the same curve shape runs in reverse,
                    // from the lowered level back to ActualSFX.
                    AkSoundEngine.SetRTPCValue("Volume_SFX", AnimationCurve.Linear(fadeInStartTime, ActualSFX * percentageToFadeTo, fadeInEndTime, ActualSFX).Evaluate(fixedAge));
                }
            }

            if (fadeMSX)
            {
                if (fixedAge < fadeOutEndTime)
                {
                    AkSoundEngine.SetRTPCValue("Volume_MSX", AnimationCurve.Linear(fadeOutStartTime, ActualMSX, fadeOutEndTime, ActualMSX * percentageToFadeTo).Evaluate(fixedAge));
                }
                else
                {
                    AkSoundEngine.SetRTPCValue("Volume_MSX", AnimationCurve.Linear(fadeInStartTime, ActualMSX * percentageToFadeTo, fadeInEndTime, ActualMSX).Evaluate(fixedAge));
                }
            }

            // The extra second past fadeInEndTime lets the fade-in finish before destruction
            // triggers OnDestroy's restore.
            if (fixedAge > fadeInEndTime + 1)
            {
                Destroy(this);
            }
        }
    }
}

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal sealed class IgnoresAccessChecksToAttribute : Attribute
    {
        internal IgnoresAccessChecksToAttribute(string assemblyName)
        {

        }
    }
}
