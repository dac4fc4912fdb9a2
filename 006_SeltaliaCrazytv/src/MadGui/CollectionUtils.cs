using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Collections;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Util;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// Several utility functions for handling collections of data (GameObjects) in menus.
    /// </summary>
    public static class CollectionUtils
    {
        /// <summary>
        /// Maps each caller's add/remove delegate to the one wrapper subscribed for it, so
        /// unsubscribing removes exactly the handler that was added earlier.
        /// </summary>
        private static Dictionary<object, EventHandler<GameObjectEventArgs>> eventRegistry = new Dictionary<object, EventHandler<GameObjectEventArgs>>();

        /// <summary>
        /// Exchange a collection with a new value, keeping track of adding and removing content.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <param name="new_collection"></param>
        /// <param name="AddElement"></param>
        /// <param name="RemoveElement"></param>
        public static void SetCollection<T>(ref GameObjectList<T> collection, GameObjectList<T> new_collection, Action<T> AddElement, Action<T> RemoveElement) where T : GameObject
        {
            // Same instance (or both null): nothing to rewire, and re-adding would subscribe twice
            // and call AddElement again for every element.
            if (collection == new_collection)
                return;

            EventHandler<GameObjectEventArgs> addAction;
            // The wrapper is keyed by the delegate object, so a caller must pass the same delegate
            // instance each time for the old subscription to be found and removed.
            if (!eventRegistry.TryGetValue(AddElement, out addAction))
            {
                addAction = (sender, e) => AddElement(e.AffectedGameObject as T);
                eventRegistry.Add(AddElement, addAction);
            }
            
            EventHandler<GameObjectEventArgs> removeAction;
            if (!eventRegistry.TryGetValue(RemoveElement, out removeAction))
            {
                removeAction = (sender, e) => RemoveElement(e.AffectedGameObject as T);
                eventRegistry.Add(RemoveElement, removeAction);
            }

            if (collection != null)
            {
                // Detach from the old list before replacing it, so its later changes no longer
                // reach the caller.
                collection.GameObjectAdded -= addAction;
                collection.GameObjectRemoved -= removeAction;
            }
                
            collection = new_collection;

            if (new_collection != null)
            {
                new_collection.GameObjectAdded += addAction;
                new_collection.GameObjectRemoved += removeAction;

                // Existing elements raise no Added event, so they are handed to AddElement here
                // once; elements of the old list are not passed to RemoveElement.
                new_collection.ForEach(AddElement);
            }
            else
            {
                // A null new collection ends the binding, so the wrappers are dropped; a later
                // call with the same delegates makes new ones.
                eventRegistry.Remove(AddElement);
                eventRegistry.Remove(RemoveElement);
            }
        }

        /// <summary>
        /// Remove a control that matches the id of the GameObject.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="collection"></param>
        public static void RemoveFromPanel(string id, ListPanel collection)
        {
            // Does nothing when no control carries this id, so removing twice is harmless.
            BaseControl control = collection.GetItem(id);
            if (control == null)
                return;

            collection.RemoveControl(control);
            // The control is disposed after removal and must not be reused by the caller.
            control.Dispose();
        }

        /// <summary>
        /// Display a list of elements in the given list panel.
        /// </summary>
        /// <param name="listPanel"></param>
        /// <param name="collection"></param>
        /// <param name="Add"></param>
        public static void DisplayFilteredElements<T>(ListPanel listPanel, IEnumerable<T> collection, Action<T> Add) where T : GameObject
        {
            // Update the list pane
            listPanel.SuspendLayout();
            // Layout is suspended while clearing and refilling, so the panel lays out once at
            // ResumeLayout rather than per added element.
            listPanel.Clear(true);

            foreach (T broadcast in collection)
            {
                Add(broadcast);
            }

            listPanel.ResumeLayout();
        }
        /// <summary>
        /// Get the button that specifies the telecast filter.
        /// </summary>
        /// <param name="pressedButton">The pressed button</param>
        /// <param name="all">True if all telecasts are displayed</param>
        /// <returns>The filter that shall be set</returns>
        public static TelecastType GetTelecastFilterFromButton(Button pressedButton, out bool all)
        {
            all = false;
            // Series is the fallback for a name matching none of the checks and is also returned
            // when "All" matches; callers must test all first.
            TelecastType myFilter = TelecastType.Series;

            // Order matters: the first substring found in the material scheme name wins.
            if (pressedButton.MaterialSchemeName.Contains("All"))
            {
                all = true;
            }
            else if (pressedButton.MaterialSchemeName.Contains("Series"))
            {
                myFilter = TelecastType.Series;
            }
            else if (pressedButton.MaterialSchemeName.Contains("Show"))
            {
                myFilter = TelecastType.Show;
            }
            else if (pressedButton.MaterialSchemeName.Contains("Movie"))
            {
                myFilter = TelecastType.Movie;
            }

            return myFilter;
        }

        /// <summary>
        /// Get the button that specifies the employee filter.
        /// </summary>
        /// <param name="pressedButton">The pressed Button</param>
        public static int GetEmpFilterFromButton(Button pressedButton)
        {
            // 0 is both the creativity index and the fallback when no name matches. Indices 0..5
            // follow the order creativity, intellect, ego, charisma, humor, respectability.
            int myFilter = 0;

            if (pressedButton.MaterialSchemeName.Contains("Crea"))
            {
                myFilter = 0;
            }
            else if (pressedButton.MaterialSchemeName.Contains("Intell"))
            {
                myFilter = 1;
            }
            else if (pressedButton.MaterialSchemeName.Contains("Ego"))
            {
                myFilter = 2;
            }
            else if (pressedButton.MaterialSchemeName.Contains("Chari"))
            {
                myFilter = 3;
            }
            else if (pressedButton.MaterialSchemeName.Contains("Hum"))
            {
                myFilter = 4;
            }
            else if (pressedButton.MaterialSchemeName.Contains("Resp"))
            {
                myFilter = 5;
            }

            return myFilter;
        }

        /// <summary>
        /// Switch the filter buttons between on and off depending on which button was pressed
        /// </summary>
        /// <param name="buttonList">All filter buttons</param>
        /// <param name="pressedButton">The button that should be highlighted</param>
        public static void HighlightFilterButton(List<Button> buttonList, Button pressedButton)
        {
            foreach (Button button in buttonList)
            {
                // Every button containing "On" is switched to "Off", including the pressed one,
                // which is then switched back on below.
                if (button.MaterialSchemeName.Contains("On"))
                {
                    button.MaterialSchemeName = button.MaterialSchemeName.Replace("On", "Off");
                }
            }
            // Relies on the scheme names holding "On"/"Off"; Replace changes every occurrence in
            // the name, not just a suffix.
            pressedButton.MaterialSchemeName = pressedButton.MaterialSchemeName.Replace("Off", "On");
        }

        /// <summary>
        /// Fill the telecast filter with a non-nullable action delegate.
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="filterFunction"></param>
        public static void SetTelecastFilter(ViewableContentFilterPanel filter, Action<List<Button>, Button> filterFunction,
            bool EnableAllFilter)
        {
            RegisterFilter(filter.SeriesFilter, filter.FilterButtons, filterFunction);
            RegisterFilter(filter.ShowFilter, filter.FilterButtons, filterFunction);
            RegisterFilter(filter.MovieFilter, filter.FilterButtons, filterFunction);
            // The All button gets no handler unless enabled, so clicking it does nothing.
            if (EnableAllFilter)
            {
                RegisterFilter(filter.AllFilter, filter.FilterButtons, filterFunction);
            }
        }

        /// <summary>
        /// Fill the employee filter with a non-nullable action delegate.
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="filterFunction"></param>
        public static void SetEmployeeFilter(EmployeeFilterPanel filter, Action<List<Button>, Button> filterFunction)
        {
            RegisterFilter(filter.CreativityFilter, filter.FilterButtons, filterFunction);
            RegisterFilter(filter.IntellectFilter, filter.FilterButtons, filterFunction);
            RegisterFilter(filter.EgoFilter, filter.FilterButtons, filterFunction);
            RegisterFilter(filter.CharismaFilter, filter.FilterButtons, filterFunction);
            RegisterFilter(filter.HumorFilter, filter.FilterButtons, filterFunction);
            RegisterFilter(filter.RespectabilityFilter, filter.FilterButtons, filterFunction);
        }

        /// <summary>
        /// Each call adds another handler; registering the same button twice makes one click run
        /// the filter twice.
        /// </summary>
        private static void RegisterFilter(Button filterButton, List<Button> filterList, Action<List<Button>, Button> filterFunction)
        {
            filterButton.MouseClick += (sender, e) =>
                {
                    // Only the mouse button the input manager grabs with triggers the filter;
                    // other buttons are ignored.
                    if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton)
                        filterFunction(filterList, filterButton);
                };
        }

        [System.Diagnostics.Conditional("DEBUG")]
        public static void CheckHangingEvents()
        {
        }
    }
}
