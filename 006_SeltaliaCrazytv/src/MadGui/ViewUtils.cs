using System;
using System.Collections.Generic;
using Miyagi.Core;
using Miyagi.Controls;
using Seltalia.Util;

namespace Seltalia.Crazytv.MadGui
{
    public static class ViewUtils
    {
        /// <summary>
        /// Iterates for each Element of given Enum to initialize a control of given generic type
        /// </summary>
        /// <typeparam name="T">Generic EnumType</typeparam>
        /// <param name="baseName">base name prefix to use for gui element</param>
        /// <param name="hasEmptyPanel">set to true in order to avoid any assertions rised by miyagi</param>
        /// <param name="cellHeight"></param>
        /// <returns></returns>
        public static List<ListPanel> InitViews<T>(string baseName, bool hasEmptyPanel, int cellHeight)
        {
            List<ListPanel> views = new List<ListPanel>();
            foreach (T e in Enum<T>.GetValues())
            {
                // A view is named baseName_Value, one per enum value in GetValues order.
                ListPanel v = CreateView(baseName + "_" + e.ToString(), hasEmptyPanel, cellHeight);
                // Each view leaves the orphan list, so the returned list owns it.
                GuiManager.Singleton.OrphanControls.Remove(v);
                views.Add(v);
            }

            return views;
        }

        public static ListPanel CreateView(string name, bool hasEmptyPanel, int cellHeight)
        {
            ListPanel view = new ListPanel(name) { ElementHeight = cellHeight, Dock = DockStyle.Fill };

            if (hasEmptyPanel)
            {
                // The placeholder item keeps Miyagi from asserting on an empty list.
                ItemPanel emptyPanel = new ItemPanel(name + "_emptyPanel_");
                view.AddControl(emptyPanel);
            }

            return view;
        }

        public static T PreviousView<T>(T view)
        {
            int viewId = Enum<T>.ToInt(view);
            int previousId = viewId - 1;

            // Wraps from the first value to the last, e.g. with 4 values id 0 becomes 3; this
            // assumes ids run 0..count-1.
            if (viewId == 0)
                previousId = Enum<T>.GetNumberOfValues() - 1;

            return Enum<T>.Parse(previousId);
        }

        public static T NextView<T>(T view)
        {
            int viewId = Enum<T>.ToInt(view);
            // The modulo wraps the last value back to 0, e.g. with 4 values id 3 becomes 0.
            int nextId = (viewId + 1) % Enum<T>.GetNumberOfValues();

            // make sure still in the 0..numViews range
            return Enum<T>.Parse(nextId);
        }
    }
}
