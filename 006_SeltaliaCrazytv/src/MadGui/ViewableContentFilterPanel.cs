/*
 * Builds a fixed-size filter bar with show, series and movie buttons and an optional "all" button,
 * each in its own bordered container panel placed side by side. The constructor fills the
 * inherited buttonContainer and filterButtons lists in the same order, so the button at index i is
 * placed in container i. Tooltip overlays are attached once layout has resumed and are removed
 * when the panel is disposed.
 */
using Miyagi.Controls;
using Miyagi.Core;


namespace Seltalia.Crazytv.MadGui
{
  public class ViewableContentFilterPanel : FilterPanel
  {
    public const int PANEL_WIDTH = 220;
    public static readonly Size PANEL_SIZE = new Size( PANEL_WIDTH, 32 );
    /// <summary>
    /// A container's x position is its index times this width. For example, the fourth container
    /// starts at 3 * CONTAINER_SIZE.Width.
    /// </summary>
    private readonly static int CONTAINER_X_OFFSET = (int)FilterPanel.CONTAINER_SIZE.Width;

    private Button seriesFilter;
    private Button showFilter;
    private Button movieFilter;
    private Button allFilter;

    public Button SeriesFilter
    {
      get { return seriesFilter; }
    }


    public Button ShowFilter
    {
      get { return showFilter; }
    }


    public Button MovieFilter
    {
      get { return movieFilter; }
    }

    public Button AllFilter
    {
      get { return allFilter; }
    }

    public ViewableContentFilterPanel( string name, string material, bool hasAllFilter )
      : base(name, material, PANEL_SIZE)
    {
      // Layout stays suspended while all containers and buttons are added, and resumes only after
      // every container is in Controls.
      SuspendLayout();

      // Setting MinSize and MaxSize to the same value keeps the panel at PANEL_SIZE.
      MinSize = MaxSize = PANEL_SIZE;


      // Build button containers
      if ( hasAllFilter )
      {
        // In both branches, only the last container gets an empty material; the ones before it use
        // "Menubar".
        buttonContainer = new System.Collections.Generic.List<Panel>
                            {
                              new Panel( Name + "_ShowContainer", "Menubar", CONTAINER_SIZE, new Position( 0 * CONTAINER_X_OFFSET, 0 ) ),
                              new Panel( Name + "_SeriesContainer", "Menubar", CONTAINER_SIZE, new Position( 1 * CONTAINER_X_OFFSET, 0 ) ),
                              new Panel( Name + "_MovieContainer", "Menubar", CONTAINER_SIZE, new Position( 2 * CONTAINER_X_OFFSET, 0 ) ),
                              new Panel( Name + "_AllContainer", string.Empty, CONTAINER_SIZE, new Position( 3 * CONTAINER_X_OFFSET, 0 ) )
                            };
        // The "all" button starts with its "On" material, while the other buttons start with "Off"
        // materials.
        allFilter = new Button( buttonContainer[3].Name + "_AllFilter", GetButtonMaterial( "All_On" ), Constants.MENUBAR_SMALLBUTTON_SIZE );
      }
      else
      {
        buttonContainer = new System.Collections.Generic.List<Panel>
                            {
                              new Panel( Name + "_ShowContainer", "Menubar", CONTAINER_SIZE, new Position( 0 * CONTAINER_X_OFFSET, 0 ) ),
                              new Panel( Name + "_SeriesContainer", "Menubar", CONTAINER_SIZE, new Position( 1 * CONTAINER_X_OFFSET, 0 ) ),
                              new Panel( Name + "_MovieContainer", string.Empty, CONTAINER_SIZE, new Position( 2 * CONTAINER_X_OFFSET, 0 ) )
                            };
      }

      // Create Buttons        
      showFilter = new Button( buttonContainer[0].Name + "_ShowFilter", GetButtonMaterial( "Shows_Off" ), Constants.MENUBAR_SMALLBUTTON_SIZE );
      seriesFilter = new Button( buttonContainer[1].Name + "_SeriesFilter", GetButtonMaterial( "Series_Off" ), Constants.MENUBAR_SMALLBUTTON_SIZE );
      movieFilter = new Button( buttonContainer[2].Name + "_MovieFilter", GetButtonMaterial( "Movies_Off" ), Constants.MENUBAR_SMALLBUTTON_SIZE );

      // The order of these additions must match the container order (show, series, movie, then
      // all), because the loop below pairs them by index.
      filterButtons.Add( showFilter );
      filterButtons.Add( seriesFilter );
      filterButtons.Add( movieFilter );

      if ( hasAllFilter )
      {
        filterButtons.Add( allFilter );
      }

      foreach ( Button button in filterButtons )
      {
        button.Anchor = AnchorStyles.Left | AnchorStyles.Top;
      }

      foreach ( Panel currentPanel in buttonContainer )
      {
        currentPanel.Border.Size = Constants.MENUBAR_BORDERSIZE;
        // IndexOf finds the container's position, and the button at that same position in
        // filterButtons goes into it. Without the "all" filter there are three containers and
        // three buttons.
        currentPanel.Controls.Add( filterButtons[buttonContainer.IndexOf( currentPanel )] );
        Controls.Add( currentPanel );
      }

      ResumeLayout();


      OverlayUtils.SetSingleLineOverlay(seriesFilter,"sort_series");
      OverlayUtils.SetSingleLineOverlay(showFilter,"sort_shows");
      OverlayUtils.SetSingleLineOverlay(movieFilter,"sort_movies");
      if ( hasAllFilter ){
        OverlayUtils.SetSingleLineOverlay(allFilter,"sort_all");
      }
    }


    protected override void Dispose( bool disposing )
    {
      if ( disposing )
      {
        // Overlays are removed, and the base class is disposed, only when disposing is true.
        OverlayToolTip.RemoveOverlays( filterButtons.ToArray() );
        base.Dispose( disposing );
      }
    }
  }
}
