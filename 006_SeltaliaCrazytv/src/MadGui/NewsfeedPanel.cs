/*
 * Shows one news snippet as a row: icon, a headline split over two lines, a single audience slot,
 * a star rating and a money value. Shared per-audience tooltip overlays live in a static
 * dictionary that Init builds and Cleanup frees. The NewsSnippet setter looks overlays up there,
 * so Init has to run before a snippet with any audience other than MassMarket is assigned.
 * Assigning null resets every field to empty.
 */
#region

using System;
using System.Collections.Generic;
using Miyagi.Controls;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Miyagi.Core;

#endregion

namespace Seltalia.Crazytv.MadGui
{
    [Network(isNetworked = false)]
    public class NewsfeedPanel : ItemPanel
    {
        public static void Init()
        {
            // For each audience category, the loader builds a one-line overlay whose text key is
            // "overlay_news_" followed by the category name, such as "overlay_news_MassMarket".
            Func<string, AudienceCategory, SingleLineOverlay> overlayLoader = (string name,
                                                                               AudienceCategory category) =>
                                                                              SingleLineOverlay.CreateOverlay(name,
                                                                                                              Loc.
                                                                                                                  ConstructedLocaleText
                                                                                                                  ("overlay_news_{0}",
                                                                                                                   category.
                                                                                                                       ToString
                                                                                                                       ()));
            // Builds one overlay per category under the "NewsFeed" name and stores them keyed by
            // AudienceCategory.
            overlays = OverlayUtils.OverlaysFromEnum("NewsFeed", 8, overlayLoader);
        }

        private const int TEXT_OFFSET = 4;
        private const int TEXT_HEIGHT = 16;

        private const int TITLE_WIDTH = 224;
        private static readonly Size TITLE_SIZE = new Size(TITLE_WIDTH, TEXT_HEIGHT);
        private const int SUBTITLE_WIDTH = TITLE_WIDTH;
        private static readonly Size SUBTITLE_SIZE = new Size(SUBTITLE_WIDTH, TEXT_HEIGHT);

        private static readonly Position TITLE_POSITION = new Position(68, 0);

        /// <summary>
        /// The subtitle sits right under the title: same x of 68, and y = 0 + 16 = 16, one text
        /// line lower.
        /// </summary>
        private static readonly Position SUBTITLE_POSITION = new Position(TITLE_POSITION.X,
                                                                          TITLE_POSITION.Y + TEXT_HEIGHT);

        private const int SMALLTEXT_WIDTH = 22;
        private const int LONGTEXT_WIDTH = 88;
        private static readonly Size LONGTEXT_SIZE = new Size(LONGTEXT_WIDTH, TEXT_HEIGHT);

        /// <summary>
        /// Stars are placed from the inherited audience panel position: 96 + 1 = 97 pixels to its
        /// right and 4 pixels down.
        /// </summary>
        private static readonly Position STARS_POSITION = new Position(AUDIENCEPANEL_POSITION.X + 96 + 1,
                                                                       AUDIENCEPANEL_POSITION.Y + 4);

        private const int STARS_XOFFSET = 1;
        private const int STARS_YOFFSET = 4;

        [Obsolete("reduce the number of magic constants")]
        private static readonly Position BILL_POSITION = new Position(111, 26);

        /// <summary>
        /// The money label starts at x 85 and is 88 pixels wide with right-aligned text, so amounts
        /// end at x 173.
        /// </summary>
        private static readonly Position MONEYLABEL_POSITION = new Position(85, 48);

        private RegularSingleAudiencePanel audiencePanel;
        private Label title;
        private Label secondTitle;
        private Label money;
        private StarsPanel starsPanel;
        internal static Dictionary<AudienceCategory, SingleLineOverlay> overlays;
        private NewsSnippet newsSnippet;

        public NewsfeedPanel(string name) : base(name)
        {
            SuspendLayout();

            audiencePanel = new RegularSingleAudiencePanel(name + "_AudiencePanel")
                            {
                                Position = AUDIENCEPANEL_POSITION
                            };

            title = new Label(name + "_Title", TITLE_SIZE, TITLE_POSITION)
                    {
                        TextSchemeName = "smallWhiteFont",
                        TextElement =
                            {
                                Alignment = TextAlignment.Left
                            }
                    };

            secondTitle = new Label(name + "_SecondTitle", SUBTITLE_SIZE, SUBTITLE_POSITION)
                   {
                       TextSchemeName = "smallWhiteFont",
                       TextElement =
                           {
                               Alignment = TextAlignment.Left
                           }
                   };

            // The bill icon is a fixed image beside the amount; it is not kept in a field, and
            // nothing here changes it after construction.
            var moneyPanel = new BaseTexturedControl(name + "_Money", "AdPanel_Money", Constants.SMALLICON_SIZE,
                                                BILL_POSITION)
                            {
                                Visible = true
                            };

            money = new Label(name + "_MoneyLabel", LONGTEXT_SIZE, MONEYLABEL_POSITION)
                    {
                        TextSchemeName = "smallWhiteFont",
                        TextElement =
                            {
                                Alignment = TextAlignment.CenterRight
                            }
                    };

            // The stars panel comes from CreateStarsPanel and is then moved to STARS_POSITION.
            starsPanel = CreateStarsPanel(name);
            starsPanel.Position = STARS_POSITION;

            Controls.Add(audiencePanel);
            Controls.Add(title);
            Controls.Add(secondTitle);
            Controls.Add(starsPanel);
            Controls.Add(moneyPanel);
            Controls.Add(money);

            ResumeLayout();
        }

        public NewsSnippet NewsSnippet
        {
            get { return newsSnippet; }
            set
            {
                newsSnippet = value;
                OverlayToolTip ott = GuiMgr.DefaultGui.ToolTip as OverlayToolTip;
                if (value != null)
                {
                    icon.MaterialSchemeName = newsSnippet.LogoMaterial;
                    string titletext, secondtitletext;
                    // The newsticker text is split into two strings fitted to the title and
                    // second-line widths, 224 pixels each, measured with the panel's
                    // TextSchemeName.
                    ViewableContentPanel.SetTitle(TextSchemeName, newsSnippet.Newsticker, title.Width, secondTitle.Width, out titletext, out secondtitletext);
                    title.Text = titletext;
                    secondTitle.Text = secondtitletext;
                    // The single audience slot is index 0.
                    audiencePanel[0] = newsSnippet.Audience;
                    money.Text = NumberUtils.FormatMoney(newsSnippet.Value);
                    int stars, remaining;
                    // The rating is turned into a star count and a remainder, which go straight to
                    // the stars panel.
                    Rating.StarsFromRating(newsSnippet.Rating, out stars, out remaining);
                    starsPanel.SetStars(stars, remaining);
                    // MassMarket gets no shared tooltip; any other audience needs an entry from
                    // Init, or the dictionary lookup throws.
                    if (newsSnippet.Audience != AudienceCategory.MassMarket)
                    {
                        ott.SetSharedToolTip(icon, overlays[newsSnippet.Audience]);
                    }
                }
                else
                {
                    // The null branch resets each element the other branch sets, shows zero stars,
                    // and removes the icon tooltip.
                    icon.MaterialSchemeName = "Blank_Icon";
                    title.Text = string.Empty;
                    secondTitle.Text = string.Empty;
                    audiencePanel.Clear();
                    money.Text = string.Empty;
                    starsPanel.SetStars(0, 0);
                    ott.RemoveToolTip(icon);
                }
            }
        }

        protected StarsPanel CreateStarsPanel(string baseName)
        {
            return RegularStarsPanel.CreateYellowStarsPanel(baseName);
        }

        public static void Cleanup()
        {
            // The null check lets Cleanup run when Init never ran or Cleanup already ran; setting
            // the field to null afterwards lets a later Init build it again.
            if (overlays != null)
            {
                OverlayUtils.CleanupOverlayDict(overlays);
            }
            overlays = null;
        }
    }
}
