/*
 * Draws a floating progress clock over a production room: a ring of quality segments around a
 * center icon, a title and two time panels. Update runs each frame; it hides the clock when the
 * room is not on the player's station and shows it once a production is running. While the
 * production runs, UpdateStars refreshes the times and title and lights segments from
 * Points/MaxPoints. Once paused, the total time blinks through ShowPauseStatus, one last
 * UpdateStars pass runs, and reaching the captured quality marks the clock finished. The fields
 * delta, qual, test, productionfinished and doLastUpdate carry this state between frames.
 */
using System;
using Miyagi.Core;
using Miyagi.Controls;
using Mogre;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui.InGame
{
    [Network(isNetworked=false)]
    public class ProductionProgressInGame: InGameControl {
        #region Fields
        // Production Progress constant
        private static readonly Size PROGRAMPANEL_SIZE=new Size( 220, 220 ); 
        private static readonly Position TITLE_POSITION=new Position( 20, 83 );
        private static readonly Position ELEMENT_TIME_POSITION=new Position( 97, 119 );
        private static readonly Position PROGRESS_TIME_POSITION=new Position( 67, 91 );
        private static readonly Position PROGRESSBAR_CENTER_POSITION=new Position( 63, 61 );
        /// <summary>
        /// One entry per segment, in ring order; the constructor reads index i for each of the
        /// segmentNumber segments, so segmentNumber can be at most six.
        /// </summary>
        private static readonly Position[] PROGRESSBAR_SEGMENT_POSITION=new Position[ 6 ]{ // 6 Quality Levels => 6 Segements
            new Position(118, 14), new Position( 141, 86 ), new Position( 86, 134 ), 
                new Position( 22, 116 ), new Position( 0, 47 ), new Position( 54, 0 ) 
        };

        private const int PROGRAMPANEL_WIDTH=220;
        private const int PROGRAMPANEL_HEIGHT=220;

        private const string PROGRESSBAR_CENTER_MATERIAL="3dClock_Center";
        private const string PROGRESSBAR_ELEMENT_BASE="3dClock_Segment";
        private const int TITEL_WIDTH=175;

        // Private Attributes
        private ProductionRoom room;
        private Label title;
        private TimePanel elementEndTime;
        private TimePanel progressEndTime;
        private BaseTexturedControl[] ProgressBarSegments;
        private BaseTexturedControl ProgressBarCenter;
        /// <summary>
        /// Number of ring segments built, fixed at construction.
        /// </summary>
        private int segmentNumber;
        /// <summary>
        /// Fill level (0–4) last drawn into the in-progress segment; a redraw happens only when the
        /// computed level differs.
        /// </summary>
        private int delta;
        private bool progressLocked;
        /// <summary>
        /// MaxQuality captured by the last UpdateStars call; zero means none captured since the
        /// last reset.
        /// </summary>
        private int qual;
        /// <summary>
        /// Set on the paused frame where the captured quality is reached, so ResetProgressBar skips
        /// clearing the final segment state and the pause blink stops.
        /// </summary>
        private bool productionfinished=false;
        /// <summary>
        /// Index of the last segment UpdateStars touched; Update lights this segment fully when the
        /// production finishes.
        /// </summary>
        private int test;
        /// <summary>
        /// Armed on every running frame so that the first paused frame runs exactly one
        /// UpdateStars(true) pass.
        /// </summary>
        private bool doLastUpdate;
        #endregion

        #region Constructor
        public ProductionProgressInGame(ProductionRoom room, int segmentNumber):base( room.Id + "_ProgressDisplay", String.Empty, PROGRAMPANEL_SIZE, room ) {
            Offset3D=new Vector3( 50, 20, 50 );
            FullVisibleAt=00;
            ScaleFactor=00;
            FadeFactor=00;

            this.room=room;
            this.segmentNumber=segmentNumber;
            // Every segment starts at fill state 0, e.g. segment 1 gets "3dClock_Segment1_0".
            ProgressBarSegments=new BaseTexturedControl[ segmentNumber ];
            SuspendLayout();

            // ProgressBarSegments
            for( int i=0;i < segmentNumber;i++ ) {
                ProgressBarSegments[ i ]=new BaseTexturedControl( Name + "_Test" + i, GetMaterial( i + 1, 0 ), Constants.IG_PROGRESSBAR_ELEMENT_SIZE );
                Controls.Add( ProgressBarSegments[ i ] );
            }

            Position pos=Position.Zero;
            pos=PROGRESSBAR_CENTER_POSITION;
            ProgressBarCenter=new BaseTexturedControl( Name + "_ProgressBarCenter", PROGRESSBAR_CENTER_MATERIAL, Constants.IG_PROGRESSBAR_CENTER_SIZE, pos );
            Controls.Add( ProgressBarCenter );

            title=new Label( room.Id + "ProductionProgress_Title" ) {
                TextSchemeName="smallWhiteFont",
                    TextElement={ Alignment=TextAlignment.Center },
                    Position=TITLE_POSITION,
                    Height=Constants.SMALLFONT_HEIGHT,
                    Width=TITEL_WIDTH
            };

            elementEndTime=new TimePanel( room.Id + "ProgressDisplay_ElementTime" ) {
                TextSchemeName="mediumWhiteFont",
                    Position=ELEMENT_TIME_POSITION
            };

            progressEndTime=new TimePanel( room.Id + "ProgressDisplay_ProgressTime" ) {
                TextSchemeName="prettybigWhiteFont",
                    Position=PROGRESS_TIME_POSITION
            };

            Controls.Add( progressEndTime );
            Controls.Add( elementEndTime );
            Controls.Add( title );

            pos=Position.Zero;
            // Set Progressbar positions
            for( int i=0;i < segmentNumber;i++ ) {
                pos=PROGRESSBAR_SEGMENT_POSITION[ i ];
                ProgressBarSegments[ i ].Position=pos;
            }

            ResumeLayout();
            // Stays hidden until Update sees an unpaused production.
            Visible=false;
        }
        #endregion


        string GetMaterial( int element, int fillState ) {
            // Builds the material from segment number and fill state, e.g. element 3 with fill 2
            // gives "3dClock_Segment3_2".
            return String.Format( "{0}{1}_{2}", PROGRESSBAR_ELEMENT_BASE, element, fillState );
        }

        private void ResetProgressBar() {
            // After a finish the lit segments are left as they are; only the flag is cleared, so
            // the next call does a full reset.
            if( !productionfinished ) {
                for( int i=0;i < segmentNumber;i++ ) {
                    ProgressBarSegments[ i ].MaterialSchemeName=GetMaterial( i + 1, 0 );
                }
                delta=0;
                qual=0;
                test=0;
            }
            productionfinished=false;
        }

        #region Update
        public override void Update() {
            if( room.ElevatorStation != ClientMain.App.Player.Station ) {
                Visible=false;
                return;
            }
            // A paused production does not change visibility, so a clock that was shown stays up
            // while paused and a new one stays hidden.
            if( room.Production != null && !room.Production.IsPaused ) {
                Visible=true;
            }
            if( !Visible ) {
                return;
            }


            base.Update();

            // Rooms of any other type get no further update.
            switch( room.RoomTypeId ) {
                case "writersroom":
                    Offset3D=new Vector3( 0, 0, 0 );
                    break;
                case "postproduction":
                    Offset3D=new Vector3( 0, 0, 0 );
                    break;
                case "studio":
                    Offset3D=new Vector3( 0, 0, 0 );
                    break;
                case "newsroom":
                    Offset3D=new Vector3( 0, 0, 0 );
                    break;
                default:
                    return;
            }

            // is nothing produced, no progressbar update
            if( room.Production == null ) {
                Visible=false;
                ResetProgressBar();
                return;
            }

            // A running production refreshes every frame; doLastUpdate is armed for the pause that
            // follows.
            if( !room.Production.IsPaused ) {
                UpdateStars( false );
                doLastUpdate=true;
            } else {
                if( !productionfinished ) {
                    ShowPauseStatus();
                }
                if( doLastUpdate ) {
                    UpdateStars( true );
                    doLastUpdate=false;
                }
                // qual is MaxQuality from the last UpdateStars; when the paused production's
                // CurrentQuality equals it, the current segment is lit at fill 4 and both times
                // are zeroed.
                if( qual > 0 && room.Production.CurrentQuality == qual ) {
                    productionfinished=true;
                    ProgressBarSegments[ test ].MaterialSchemeName=GetMaterial( test + 1, 4 );
                    progressEndTime.Time=new TimeData( 0, 0 );
                    elementEndTime.Time=new TimeData( 0, 0 );
                    ResetProgressBar();
                }
            }
        }
        #endregion


        // private Method to set progressbarelement lights and descriptions by getting Producion state
        private void UpdateStars( bool isLastUpdate ) {
            progressEndTime.Visible=true;
            elementEndTime.Visible=true;
            title.Visible=true;
            progressEndTime.Time=new TimeData( 0, room.Production.CompleteDuration );
            elementEndTime.Time=new TimeData( 0, room.Production.RemainingDuration );

            switch( room.RoomTypeId ) {
                case "writersroom":
                    Offset3D=new Vector3( 0, 0, 0 );
                    title.Text=MeasuringUtils.ParseOneLineString( title.TextSchemeName, ( room as WritersRoom ).CurrentProduction.Concept.ToString(), title.Width );
                    break;
                case "postproduction":
                    Offset3D=new Vector3( 0, 0, 0 );
                    title.Text=MeasuringUtils.ParseOneLineString( title.TextSchemeName, ( room as PostProductionRoom ).CurrentProduction.Telecast.ToString(), title.Width );

                    break;
                case "studio":
                    title.Text=MeasuringUtils.ParseOneLineString( title.TextSchemeName, ( room as StudioRoom ).CurrentProduction.Concept.ToString(), title.Width );

                    break;
                case "newsroom":
                    Offset3D=new Vector3( 0, 0, 0 );
                    title.Text=MeasuringUtils.ParseOneLineString( title.TextSchemeName, ( room as NewsRoom ).CurrentProduction.News.ToString(), title.Width );
                    break;
                default:
                    return;
            }

            // Captured for the finish check in Update.
            qual=room.Production.MaxQuality;
            if( room.Production.Points == 0 ) {
                progressLocked=false;
            }
            // values for next update
            int test;
            if( room.Production.MaxPoints != 0 ) {
                // Maps points to a fill level of 0–4 inside the current segment, e.g. Points 50
                // and MaxPoints 100 give (200+1)/100 = 2.01, so level 2; Points equal to MaxPoints
                // gives level 4.
                test=(int)( ( 4f * room.Production.Points + 1f ) / room.Production.MaxPoints );
                if( !progressLocked && delta != test ) {
                    // Runs over the completed segments and, outside the last update, the one in
                    // progress as well; the last update draws only the completed ones.
                    for( int i=0, j=( isLastUpdate ? room.Production.CurrentQuality : room.Production.CurrentQuality + 1 );i < j;i++ ) {
                        if( i < room.Production.CurrentQuality ) {
                            // Each completed segment ends on fill state 4, the full material.
                            for( int b=0;b <= 4;b++ ) {
                                ProgressBarSegments[ i ].MaterialSchemeName=GetMaterial( i + 1, b );
                            }
                        } else {
                            // The in-progress segment ends on fill state delta.
                            delta=test;
                            for( int k=0;k <= delta;k++ ) {
                                ProgressBarSegments[ i ].MaterialSchemeName=GetMaterial( i + 1, k );
                            }
                        }
                        this.test=i;
                    }


                }
            }
        }

        private void ShowPauseStatus() {
            if( !productionfinished ) {
                // Whole seconds of game time; the parity switches every 1000 units, e.g. 3500
                // gives 3, which is odd, so the time stays visible.
                long blinkStateSwitchingTime=Game.Instance.Time.GameTime / 1000;
                if( blinkStateSwitchingTime % 2 == 0 ) {
                    progressEndTime.Visible=false;
                } else {
                    progressEndTime.Visible=true;
                }
            }
        }


    }
}
