/*
 * Displays a one-column list of text lines that can be selected with the mouse. Each line is a
 * panel holding a single label, and every lookup reads the text back from that label, so the text
 * identifies the line. Selected, RemoveLine and the indexer all compare or return label text, and
 * duplicate texts resolve to the first match. SelectItem is the only place the highlight moves,
 * and it raises SelectedItemChanged with the chosen text whenever a line gets selected.
 */
using System;
using System.Collections.Generic;

using Miyagi.Controls;
using Miyagi.Core;
using Miyagi.Events;

namespace Seltalia.Crazytv.MadGui
{
    public class TextListPanel : ListPanel
    {
        private string fontName;

        private BaseTexturedControl selected;
        public event EventHandler<SubmitEventArgs> SelectedItemChanged;

        public TextListPanel(string name, string fontName) : base(name, 1)
        {
            this.fontName = fontName;

            // Each row is as tall as one character of the given font, as read from its text
            // scheme.
            ElementHeight = BaseControl.GuiMgr.TextSchemes[fontName].CharHeight;
        }

        public string Selected
        {
            get
            {
                if (selected == null)
                {
                    return string.Empty;
                }

                return GetStringFromPanel(selected);
            }
            // Selects the first line whose text equals value; if none matches, the current
            // selection stays and no event fires.
            set
            {
                foreach (BaseControl entry in GetItems())
                {
                    if (value == GetStringFromPanel(entry))
                    {
                        SelectItem((BaseTexturedControl) entry);
                        return;
                    }
                }
            }
        }

        public string this[int index]
        {
            get
            {
                return GetStringFromPanel(GetItem(index));
            }
        }

        public void AddLine(string text)
        {
            // The container's name is built from the text, so two lines with the same text get the
            // same name.
            Panel container = new Panel(Name + "_" + text, string.Empty, new Size(Width, ElementHeight)) {Dock = DockStyle.FILL};
            Label label = new Label(container.Name + "_Label") {Dock = DockStyle.FILL, TextSchemeName = fontName, Text = text};
            label.MouseClick +=
                delegate(object sender, MouseEventArgs e)
                    {
                        // Only a click with the input manager's grabbing mouse button selects the
                        // line; clicks with other buttons are ignored.
                        if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton)
                        {
                            SelectItem(container);
                        }
                    };

            container.Controls.Add(label);
            AddControl(container);
        }

        public void AddLine(List<string> texts)
        {
            texts.ForEach(text => AddLine(text));
        }

        public void AddLine(params string[] texts)
        {
            foreach (string text in texts)
            {
                AddLine(text);
            }
        }

        public void DeselectAll()
        {
            SelectItem(null);
        }

        public IEnumerable<string> GetLines()
        {
            foreach (BaseControl entry in GetItems())
            {
                yield return GetStringFromPanel(entry);
            }
        }

        public void RemoveLine(string text)
        {
            foreach (BaseControl entry in GetItems())
            {
                if (text == GetStringFromPanel(entry))
                {
                    RemoveControl(entry);
                    return;
                }
            }
        }

        private void SelectItem(BaseTexturedControl item)
        {
            if (selected != null)
            {
                // Clearing the old line's material removes its highlight before the new line is
                // marked.
                selected.MaterialSchemeName = string.Empty;
            }

            selected = item;
            if (selected != null)
            {
                selected.MaterialSchemeName = "ItemPanel_Highlighted";
                // A null selection, as from DeselectAll, clears the highlight without raising the
                // event, while selecting the same line again raises it again.
                if (SelectedItemChanged != null)
                {
                    SelectedItemChanged(this, new SubmitEventArgs(GetStringFromPanel(item)));
                }
            }
        }

        private string GetStringFromPanel(BaseControl item)
        {
            // Relies on the layout AddLine builds, where the first child of each entry is its
            // Label.
            return ((Label) item.Controls[0]).Text;
        }
    }
}
