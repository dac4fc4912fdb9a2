/*
 * Builds a vertically scrolling credits roll: one centred header per CreditsHeaders value, each
 * followed by the names that the language's credits.csv lists for that section. The constructor
 * creates every label inside one frame panel and stacks them top to bottom to find the frame's
 * total height. Reset then places the frame just below the visible area. Each Update call moves it
 * up by the elapsed time and returns false once the frame has fully left the top edge.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Miyagi.Controls;
using Miyagi.Core;

using Seltalia.Crazytv.Client;
using Seltalia.Util.IO;

namespace Seltalia.Crazytv.Client
{
    /// <summary>
    /// Credits start panel class.
    /// Scolls the credits from bottom to top with preset speed.
    /// </summary>
    public class CreditsPanel : Panel
    {
        // Max size
        private const int MAX_WIDTH = 768;
        // Spacements
        private const int SPACE_PEOPLE = 10;
        private const int SPACE_HEADER_UPON = 30;
        private const int SPACE_HEADER_BELOW = 15;
        private const int SPACE_QUATETRO_UPON = 125;
        private const int SPACE_COMPANY_BELOW = 50;

        /// <summary>
        /// Member order matters, because headers are created in declaration order and the layout
        /// loop stacks sections in the order their keys come back from that dictionary. Each member
        /// name is also the localization key for its title and the prefix expected in column 0 of
        /// credits.csv.
        /// </summary>
        private enum CreditsHeaders
        {
            credits_seltalia,
            credits_project_lead,
            credits_technical_lead,
            credits_programming,
            credits_graphical_lead,
            credits_graphics,
            credits_concept_art,
            credits_creative_lead,
            credits_additional_game_design,
            credits_sound_design,
            credits_music,
            credits_quatetro,
            credits_managing_directors,
            credits_product_manager,
            credits_marketing_manager,
            credits_pr_department,
            credits_quatetro_uk,
            credits_quatetro_usa,
            credits_pr_design,
            credits_website,
            credits_roadrunner,
        }

        // Speed : pixels per second
        private const float SPEED = 75;

        // Frame panel which will be moved
        private Panel frame;

        // Y position imprecisely holded
        private float accurateY;

        /// <summary>
        /// Initialize new panel class.
        /// </summary>
        /// <param name="height">Height of scroll area</param>
        public CreditsPanel(int height)
            : base("credits_panel", null, new Size(MAX_WIDTH, height))
        {
            // Credits frame
            frame = new Panel("credits_frame");
            // List
            Dictionary<CreditsHeaders, Label> headers = new Dictionary<CreditsHeaders, Label>();

            foreach (CreditsHeaders key in Seltalia.Util.Enum<CreditsHeaders>.GetValues())
            {
                headers.Add(key, new Label(key + "_header") { TextSchemeName = "MadLogo" });

                string s = ClientMain.App.Loc.Get(key.ToString()).ToUpper();

                headers[key].Text = s;
                headers[key].Size = headers[key].TextSize;

                frame.Controls.Add(headers[key]);
            }

            // The table path is localization/<language>/credits.csv, so each language can list its
            // own names.
            Util.IO.Table table = Util.IO.Table.LoadTable(Path.Combine("localization",
                Path.Combine(ClientMain.AppData.Misc_language, "credits.csv")));

            Dictionary<CreditsHeaders, List<Label>> labels = new Dictionary<CreditsHeaders, List<Label>>();
            {
                CreditsHeaders ch;
                int idx;

                // Row 0 is skipped. Each later row gives a key in column 0 and the displayed name
                // in column 1. The part of the key before the first '.' picks the section, so
                // credits_music.2 files its name under credits_music. Names keep the order of
                // their rows.
                for (int row = 1; row < table.Rows; row++)
                {
                    ch = Seltalia.Util.Enum<CreditsHeaders>.Parse(table.GetString(0, row).Split('.')[0]);
                    if (!labels.ContainsKey(ch))
                        labels.Add(ch, new List<Label>());

                    idx = labels[ch].Count;
                    labels[ch].Add(new Label(table.GetString(0, row) + "_employee") { TextSchemeName = "hugeWhiteFont" });

                    labels[ch][idx].Text = table.GetString(1, row);
                    labels[ch][idx].AutoSize = true;

                    frame.Controls.Add(labels[ch][idx]);
                }
            }

            // Aranged
            int y = -30;

            // Stacking starts at -30 so that the first header, after SPACE_HEADER_UPON is added,
            // lands at y = 0. For example, a 40 pixel header moves y to 0 + 40 + 15 = 55, and two
            // 30 pixel names sit at 55 and 95 and leave y at 135.
            foreach (CreditsHeaders key in headers.Keys)
            {
                if(key == CreditsHeaders.credits_quatetro)
                    y += SPACE_QUATETRO_UPON;
                else
                    y += SPACE_HEADER_UPON;

                // Title
                headers[key].Position = new Position((MAX_WIDTH - headers[key].Width) / 2, y);
                y += headers[key].Height + SPACE_HEADER_BELOW;

                // People
                if (labels.ContainsKey(key))
                {
                    foreach (Label l in labels[key])
                    {
                        l.Position = new Position((MAX_WIDTH - l.Width) / 2, y);
                        y += l.Height + SPACE_PEOPLE;
                    }
                }

                // Credits section
                if (key == CreditsHeaders.credits_quatetro || key == CreditsHeaders.credits_seltalia)
                {
                    // The two company sections get a 50 pixel gap after their names; every other
                    // section gets 5.
                    y += SPACE_COMPANY_BELOW;
                }
                else
                {
                    y += 5;
                }
            }

            // Cut off last spacement
            y -= SPACE_HEADER_BELOW;

            // After the trailing SPACE_HEADER_BELOW is removed, y is the total stacked height. It
            // becomes the frame height that Update compares against.
            frame.Size = new Size(MAX_WIDTH, y);

            Reset();

            // Add to panel
            Controls.Add(frame);
        }

        /// <summary>
        /// Reset positioning.
        /// </summary>
        public void Reset()
        {
            accurateY = Height;
            frame.Position = new Position(frame.Position.X, (int)accurateY);
        }

        /// <summary>
        /// Updates the scroll system.
        /// </summary>
        /// <param name="ms">Delta time in ms</param>
        /// <returns>If the credits are still scrolling</returns>
        public bool Update(long ms)
        {
            // Remove amount
            accurateY -= SPEED * (ms / 1000f);

            // Only the integer part of accurateY reaches the control, while the float keeps the
            // remainder. At 75 px/s, a 20 ms frame moves 1.5 pixels, and two such frames move
            // exactly 3 pixels rather than 2.
            frame.Position = new Position(frame.Position.X, (int)accurateY);

            // True until the frame's bottom passes the top edge, after Height + frame.Height
            // pixels of travel. A 600 pixel panel and a 2400 pixel frame take 3000 / 75 = 40
            // seconds.
            return accurateY > -frame.Height;
        }
    }
}
