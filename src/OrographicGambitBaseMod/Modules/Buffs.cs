/*
 * Creates the mod's buff definitions and one custom damage type, and keeps every BuffDef in
 * buffDefs for later registration. Icons come from mainAssetBundle, so Assets.PopulateAssets must
 * have run first. The stat effects of these buffs are not set here: the definitions only name,
 * colour and flag them, and the plugin's stat hook reads the public fields.
 */
using RoR2;
using System.Collections.Generic;
using UnityEngine;

namespace OrographicGambitBaseMod.Modules
{
    public static class Buffs
    {
        /// <summary>
        /// Filled by AddNewBuff in creation order, and nothing here removes entries.
        /// </summary>
        internal static List<BuffDef> buffDefs = new List<BuffDef>();

        public static BuffDef GenericASPlus;
        public static BuffDef GenericASMinus;

        public static BuffDef GenericDamagePlus;
        public static BuffDef GenericDamageMinus;

        public static BuffDef GenericMSPlus;
        public static BuffDef GenericMSMinus;

        public static BuffDef GenericArmorPlus;
        public static BuffDef GenericArmorMinus;

        public static BuffDef GenericRegenPlus;
        public static BuffDef GenericRegenMinus;

        public static BuffDef Polymorphed;
        public static R2API.DamageAPI.ModdedDamageType Blind15s;

        internal static void RegisterBuffs()
        {
            // Each Plus/Minus pair shares an icon and is told apart by colour, red for Plus and
            // magenta for Minus. All ten of these stack, and none is flagged as a debuff.
            GenericASPlus = AddNewBuff("GenericASPlus", Assets.mainAssetBundle.LoadAsset<Sprite>("RandoASpeedIcon"), Color.red, true, false);
            GenericASMinus = AddNewBuff("GenericASMinus", Assets.mainAssetBundle.LoadAsset<Sprite>("RandoASpeedIcon"), Color.magenta, true, false);

            GenericDamagePlus = AddNewBuff("GenericDamagePlus", Assets.mainAssetBundle.LoadAsset<Sprite>("RandoDamageIcon"), Color.red, true, false);
            GenericDamageMinus = AddNewBuff("GenericDamageMinus", Assets.mainAssetBundle.LoadAsset<Sprite>("RandoDamageIcon"), Color.magenta, true, false);

            GenericMSPlus = AddNewBuff("GenericMSPlus", Assets.mainAssetBundle.LoadAsset<Sprite>("RandoMSpeedIcon"), Color.red, true, false);
            GenericMSMinus = AddNewBuff("GenericMSMinus", Assets.mainAssetBundle.LoadAsset<Sprite>("RandoMSpeedIcon"), Color.magenta, true, false);

            GenericArmorPlus = AddNewBuff("GenericArmorPlus", Assets.mainAssetBundle.LoadAsset<Sprite>("RandoArmorIcon"), Color.red, true, false);
            GenericArmorMinus = AddNewBuff("GenericArmorMinus", Assets.mainAssetBundle.LoadAsset<Sprite>("RandoArmorIcon"), Color.magenta, true, false);

            GenericRegenPlus = AddNewBuff("GenericRegenPlus", Assets.mainAssetBundle.LoadAsset<Sprite>("RandoRegenIcon"), Color.red, true, false);
            GenericRegenMinus = AddNewBuff("GenericRegenMinus", Assets.mainAssetBundle.LoadAsset<Sprite>("RandoRegenIcon"), Color.magenta, true, false);

            // Polymorphed does not stack, so a body holds at most one stack of it.
            Polymorphed = AddNewBuff("Polymorphed", Assets.mainAssetBundle.LoadAsset<Sprite>("Polymorphed"), Color.white, false, false);

            // This is a damage type rather than a buff, and hits carrying it are checked in the
            // plugin's damage hook.
            Blind15s = R2API.DamageAPI.ReserveDamageType();

        }

        internal static BuffDef AddNewBuff(string buffName, Sprite buffIcon, Color buffColor, bool canStack, bool isDebuff)
        {
            // Built at runtime with no elite link, and the name doubles as the asset name.
            BuffDef buffDef = ScriptableObject.CreateInstance<BuffDef>();
            buffDef.name = buffName;
            buffDef.buffColor = buffColor;
            buffDef.canStack = canStack;
            buffDef.isDebuff = isDebuff;
            buffDef.eliteDef = null;
            buffDef.iconSprite = buffIcon;

            buffDefs.Add(buffDef);

            return buffDef;
        }
    }
}
