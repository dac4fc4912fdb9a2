using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Core;
using Miyagi.Controls;
using Seltalia.Util;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// Builds tooltip overlays from enums or locale keys; overlays built here are taken off the
    /// orphan list, so the caller owns them and disposes them.
    /// </summary>
    public static class OverlayUtils
    {
        /// <summary>
        /// Prepares game overlays from string enum.
        /// </summary>
        /// <typeparam name="T">enum as String</typeparam>
        /// <typeparam name="U">generic overlay subtype</typeparam>
        /// <param name="baseName">base name for overlays</param>
        /// <param name="createOverlay">delegate to create overlay element based on name and represented value from enum</param>
        /// <returns></returns>
        public static Dictionary<T, U> OverlaysFromEnum<T, U>(string baseName, Func<string, T, U> createOverlay) where U : Overlay
        {
            return OverlaysFromEnum(baseName, Enum<T>.GetNumberOfValues(), createOverlay);
        }

        /// <summary>
        /// Prepares game overlays from string enum.
        /// </summary>
        /// <typeparam name="T">enum as String</typeparam>
        /// <typeparam name="U">generic overlay subtype</typeparam>
        /// <param name="baseName">base name for overlays</param>
        /// <param name="enumValues">amount of enumvalues with start value 0</param>
        /// <param name="createOverlay">delegate to create overlay element based on name and represented value from enum</param>
        /// <returns></returns>
        public static Dictionary<T, U> OverlaysFromEnum<T, U>(string baseName, int enumValues, Func<string, T, U> createOverlay) where U : Overlay
        {
            return OverlaysFromEnum<T, U>(baseName, 0, enumValues - 1, createOverlay);
        }


        /// <summary>
        /// Prepares game overlays from string enum.
        /// </summary>
        /// <typeparam name="T">enum as String</typeparam>
        /// <typeparam name="U">generic overlay subtype</typeparam>
        /// <param name="baseName">base name for overlays</param>
        /// <param name="startValue">enumIndex of first enumvalue element</param>
        /// <param name="endValue">enumIndex of last enumvalue element</param>
        /// <param name="createOverlay">delegate to create overlay element based on name and represented value from enum</param>
        /// <returns></returns>
        public static Dictionary<T, U> OverlaysFromEnum<T, U>(string baseName, int startValue, int endValue, Func<string, T, U> createOverlay) where U : Overlay
        {
            // Capacity is the inclusive range size, e.g. start 2 and end 5 give 4; if end is below
            // start, the loop never runs and the dictionary stays empty.
            var overlays= new Dictionary<T, U>(endValue - startValue + 1);

            // Both bounds are inclusive, so endValue itself is parsed and gets an overlay.
            for (int i = startValue; i <= endValue; i++)
            {
                T enumElem = Enum<T>.Parse(i);
                // Names follow baseName_Value_Overlay, e.g. "Shop" with value Food gives
                // "Shop_Food_Overlay".
                U o = createOverlay(baseName + "_" + enumElem.ToString() + "_Overlay", enumElem);
                // Removing the new overlay from the orphan list marks it as owned by this
                // dictionary, which CleanupOverlayDict later disposes.
                GuiManager.Singleton.OrphanControls.Remove(o);
                // Index assignment lets a repeated enum element replace the earlier entry instead
                // of throwing.
                overlays[enumElem] = o;
            }

            return overlays;
        }

        /// <summary>
        /// Destroils all controls in given dictionary where key is a enum value and value the associated overlay.   
        /// </summary>
        /// <typeparam name="T">general enum type</typeparam>
        /// <typeparam name="U">general overlay type</typeparam>
        /// <param name="overlays"></param>
        public static void CleanupOverlayDict<T, U>(Dictionary<T, U> overlays) where U : Overlay
        {
            // A null dictionary is accepted and nothing happens.
            if (overlays != null)
            {
                foreach (U o in overlays.Values)
                {
                    o.Dispose();
                }
                // Clearing after disposal keeps disposed overlays from being reached through the
                // dictionary again.
                overlays.Clear();
            }
        }

        /// <summary>
        /// Registers an SingleLineOverlay to the target GUI element
        /// </summary>
        /// <param name="target">target gui contol</param>
        /// <param name="baseKey">custom key into locale file</param>
        public static void SetSingleLineOverlay(BaseControl target, string baseKey)
        {
            // The as-cast yields null if the default tooltip is not an OverlayToolTip, and the
            // call below then throws.
            OverlayToolTip tip = GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
            Func<Overlay> nameInitializer = GetSingleLineInitializer(target.Name, baseKey);
            // The overlay is built only when the tooltip is first needed, so the locale lookup
            // happens then, not now.
            tip.SetLazyToolTip(target, nameInitializer);
        }

        /// <summary>
        /// Registers an SimpleOverlay to the target GUI element without any icon/image
        /// </summary>
        /// <param name="target">target gui contol</param>
        /// <param name="baseKey">custom key into locale file (targeted keys will be extended with "_name" and "_description")</param>
        public static OverlayToolTip SetDescriptionOverlay(BaseControl target, string baseKey)
        {
            // An empty material and zero size give a description overlay without an icon.
            return OverlayUtils.SetDescriptionOverlay(target, baseKey, string.Empty, Size.Zero);
        }

        /// <summary>
        /// Registers an SimpleOverlay for a material to the target GUI element.
        /// </summary>
        /// <param name="target">target gui contol</param>
        /// <param name="baseKey">custom key into locale file (targeted keys will be extended with "_name" and "_description")</param>
        public static OverlayToolTip SetDescriptionOverlay(BaseControl target, string baseKey, string iconMaterial, Size iconSize)
        {
            OverlayToolTip tip = GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
            Func<Overlay> descInitializer = GetDescInitializer(target.Name, iconMaterial, iconSize, baseKey);
            tip.SetLazyToolTip(target, descInitializer);
            return tip;
        }

        /// <summary>
        /// Creates an SingleLineOverlay immediatly
        /// </summary>
        /// <param name="baseName">base name for the overlay</param>
        /// <param name="baseKey">custom key into locale file</param>
        /// <returns>SingleLineOverlay (non-visible)</returns>
        public static Overlay InitializeSingleLineOverlay(string baseName, string baseKey)
        {
            // The initializer runs at once instead of being handed to the tooltip, so the caller
            // gets a ready overlay.
            Overlay o = GetSingleLineInitializer(baseName, baseKey)();
            // As with the enum overlays, leaving the orphan list makes the caller the owner.
            GuiManager.Singleton.OrphanControls.Remove(o);
            return o;
        }

        /// <summary>
        /// Creates an SimpleOverlay ("_name" & "_description") immediatly without any material
        /// </summary>
        /// <param name="baseName">base name for the overlay</param>
        /// <param name="baseKey">custom key into locale file</param>
        /// <returns>SimpleOverlay (non-visible)</returns>
        public static Overlay InitializeDescriptionOverlay(string baseName, string baseKey)
        {
            Overlay o = GetDescInitializer(baseName, string.Empty, Size.Zero, baseKey)();
            GuiManager.Singleton.OrphanControls.Remove(o);
            return o;
        }

        /// <summary>
        /// Creates an SimpleOverlay ("_name" & "_description") immediatly with the given icon material
        /// </summary>
        /// <param name="baseName">base name for the overlay</param>
        /// <param name="baseKey">custom key into locale file</param>
        /// <returns>SimpleOverlay (non-visible)</returns>
        public static Overlay InitializeDescriptionOverlay(string baseName, string iconMaterial, Size iconSize, string baseKey)
        {
            Overlay o = GetDescInitializer(baseName, iconMaterial, iconSize, baseKey)();
            GuiManager.Singleton.OrphanControls.Remove(o);
            return o;
        }

        public static void SetCategoryTooltip(BaseControl target, string categoryId)
        {
            OverlayToolTip tip = GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
            // Unlike the other tooltips, keys come from a format pattern, e.g. categoryId "food"
            // gives overlay_category_food_name.
            Func<Overlay> descInitializer = () => SimpleOverlay.CreateOverlay(target.Name + "_Overlay", string.Empty, Size.Zero,
                    Loc.ConstructedLocaleText("overlay_category_{0}_name", categoryId),
                    Loc.ConstructedLocaleText("overlay_category_{0}_description", categoryId)
                );
            tip.SetLazyToolTip(target, descInitializer);
        }

        public static void SetSubCategoryTooltip(BaseControl target, string subCategoryId)
        {
            OverlayToolTip tip = GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
            Func<Overlay> descInitializer = () => SimpleOverlay.CreateOverlay(target.Name + "_Overlay", string.Empty, Size .Zero,
                    Loc.ConstructedLocaleText("overlay_subcategory_{0}_name", subCategoryId),
                    Loc.ConstructedLocaleText("overlay_subcategory_{0}_description", subCategoryId)
                );
            tip.SetLazyToolTip(target, descInitializer);
        
        }


        /// <summary>
        /// Reads the baseKey + "_name" and baseKey + "_description" locale entries each time the
        /// returned function runs.
        /// </summary>
        private static Func<Overlay> GetDescInitializer(string baseName, string iconMaterial, Size iconSize, string baseKey)
        {
            Func<Overlay> descInitializer = () => SimpleOverlay.CreateOverlay(
                baseName + "_Overlay", iconMaterial, iconSize,
                GuiManager.Singleton.Loc[baseKey + "_name"],
                GuiManager.Singleton.Loc[baseKey + "_description"]
                );
            return descInitializer;
        }

        private static Func<Overlay> GetSingleLineInitializer(string baseName, string baseKey)
        {
            Func<Overlay> nameInitializer = () => SingleLineOverlay.CreateOverlay(
                baseName + "_Overlay", GuiManager.Singleton.Loc[baseKey]
                );
            return nameInitializer;
        }
    }
}
