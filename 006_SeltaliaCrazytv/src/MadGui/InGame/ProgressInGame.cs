/*
 * Draws a floating progress clock over a room: a 24-step ring bar, a 9-step sabotage bar, a title,
 * a level line and two time panels. The constructor's type picks the center icon, and only the
 * Defuse and Research types get the sabotage bar and its time panel. Update runs each frame. It
 * sends Defuse clocks to the active sabotage and its defuse progress, research rooms to the
 * research and sabotage-buy timers, and cube farm rooms to the attribute rise; any other room is
 * hidden. Each bar records its start duration once, behind a lock flag, and then moves one segment
 * at a time as its timer crosses the next threshold. The reset methods clear the segment counters
 * and the lock flags.
 */
using System;
using Miyagi.Core;
using Miyagi.Controls;
using Mogre;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameState;
using Seltalia.Util.LogSystem;

namespace Seltalia.Crazytv.MadGui.InGame
{
    [Network(isNetworked=false)]
    public class ProgressInGame : InGameControl {
        // Progress constants
        private static readonly Size PROGRESSPANEL_SIZE=new Size(200,200);
        private static readonly Position TITLE_POSITION=new Position(0,63);
        private static readonly Position PROGRESS_TIME_POSITION=new Position(49,77);
        private static readonly Position COOLDOWN_TIME_POSITION=new Position(84,105);
        private static readonly Position PROGRESS_CENTER_POSITION=new Position(44, 44);
        private static readonly Position PROGRESS_SABOTAGE_POSITION=new Position(96,00);
        private static readonly Position LEVEL_POSITION = new Position(00,48);
        private static readonly Size PROGRESSBAR_SIZE=new Size(174,174);
        
		private const int PROGRESSPANEL_WIDTH=200;
        private const int PROGRESSPANEL_HEIGHT=200;
        
		private const string PROGRESSPANEL_CENTER_DEFUSE_MATERIAL="3dClock_Defuse_Center";
        private const string PROGRESSPANEL_CENTER_RESEARCH_MATERIAL="3dClock_Research_Center";
        private const string PROGRESSPANEL_CENTER_NOICON_MATERIAL="3dClock_NoIcon_Center";
        private const string PROGRESSPANEL_ELEMENT_RESEARCH_BASE="3dClock_Research_Segment";
        private const string PROGRESSPANEL_ELEMENT_SABOTAGE_BASE="3dClock_Sabotage_Segment";
        private const int TITEL_WIDTH=175;
        private const int LEVEL_WIDTH=175;

        // Private attributes
        private Room room; 
        // for inGame Sabotages 
        private IngameProgressType type;
        /// <summary>
        /// Next ring segment to light, 1–24; the research, sabotage and cube farm paths all share
        /// it.
        /// </summary>
        private int currentbarSegment=1;
        /// <summary>
        /// Number of ring segments used as the divisor for the time per segment.
        /// </summary>
        private int barSegmentsLeft=24;
        private Label title;
        private Label level;
        private TimePanel progressEndTime;
        private TimePanel coolDownTime;
        private BaseTexturedControl ProgressBar;
        private BaseTexturedControl SabotageCoolDownBar;
        private BaseTexturedControl ProgressBarCenter;
        /// <summary>
        /// Time per ring segment, StartTime / 24, set when a bar's lock is first taken.
        /// </summary>
        private float TimeToUpdate;
        /// <summary>
        /// Full duration recorded when a bar's lock is first taken; the threshold for each segment
        /// is measured from it.
        /// </summary>
        private float StartTime;
        private float delta;
        private float CDUpdateTime;
        private float CDStartTime;
        /// <summary>
        /// Next sabotage-bar step (1–9); shared by the defuse and sabotage-buy paths.
        /// </summary>
        private int CDCurrentBarSegment=1;
        private int CDbarSegmentsleft=9;
        private float CDDelta;
        /// <summary>
        /// The lock flags make StartTime and CDStartTime be recorded once per run rather than every
        /// frame.
        /// </summary>
        private bool researchProgressLocked;
        private bool attributeProgessLocked;
        private bool sabotageProgressLocked;
        private String centerMaterial;
        private bool sabotageCooldownLocked;
        private Audio.ISound defuseSound;

        public ProgressInGame( string name,Room room,IngameProgressType type ): base( room.Id + name + "_ProgressDisplay",string.Empty,PROGRESSPANEL_SIZE,room ) {
            SetOffset( new Vector3( 50,20,50 ) );
            FullVisibleAt=00;
            ScaleFactor=00;
            FadeFactor=00;

            this.room=room;
            this.type=type;

            // Picks the center icon; any other enum value leaves centerMaterial unset.
            switch( type ) {
                case IngameProgressType.Default:
                    centerMaterial=PROGRESSPANEL_CENTER_NOICON_MATERIAL;
                    break;
                case IngameProgressType.Defuse:
                    centerMaterial=PROGRESSPANEL_CENTER_DEFUSE_MATERIAL;
                    break;
                case IngameProgressType.Research:
                    centerMaterial=PROGRESSPANEL_CENTER_RESEARCH_MATERIAL;
                    break;
                default:
                    break;
            }

            SuspendLayout();


            ProgressBar=new BaseTexturedControl( Name + "_Progressbar",GetProgressElementMaterial( 0 ),PROGRESSBAR_SIZE ) {
                Position=Position.Zero
            };

            
            SabotageCoolDownBar=new BaseTexturedControl( Name + "_SabotageProgressBar",GetSabotageElementMaterial( 0 ),Constants.IG_SABOTAGECOOLDOWN_SIZE ) {
                Position=PROGRESS_SABOTAGE_POSITION
            };

            // This bar and coolDownTime are taken off the orphan list; they join Controls only for
            // Defuse and Research, and Dispose frees them explicitly.
            GuiMgr.OrphanControls.Remove( SabotageCoolDownBar );

            ProgressBarCenter=new BaseTexturedControl( Name + "_ProgressbarCenter",centerMaterial,Constants.IG_PROGRESSBAR_CENTER_SIZE ) {
                Position=PROGRESS_CENTER_POSITION
            };

            progressEndTime=new TimePanel( Name + "_ProgressEndTimePanel" ) {
                TextSchemeName="prettybigWhiteFont",
                    Position=PROGRESS_TIME_POSITION
            };

            coolDownTime=new TimePanel( Name + "_CoolDownTimePanel" ) {
                TextSchemeName="smallWhiteFont",
                    Position=COOLDOWN_TIME_POSITION
            };

            GuiMgr.OrphanControls.Remove( coolDownTime );

            title=new Label( Name + "_ProgressDisplay_Title" ) {
                TextSchemeName="smallWhiteFont",
                    TextElement={ Alignment=TextAlignment.Center },
                    Position=TITLE_POSITION,
                    Width=TITEL_WIDTH,
                    Height=Constants.SMALLFONT_HEIGHT 
                    // IMPORTANT! must be equal to the miyagi "smallWhiteFont" definition in styles.xml!!   
            };

            level=new Label( Name + "_ProgressDisplay_Level" ) {
                TextSchemeName="smallWhiteFont",
                    TextElement={ Alignment=TextAlignment.Center },
                    Position=LEVEL_POSITION,
                    Width=LEVEL_WIDTH,
                    Height=Constants.SMALLFONT_HEIGHT 
                    // IMPORTANT! must be equal to the miyagi "smallWhiteFont" definition in styles.xml!!   
            };

            Controls.Add( ProgressBar );
            if (type == IngameProgressType.Defuse || type == IngameProgressType.Research) {
                Controls.Add( SabotageCoolDownBar );
                Controls.Add( coolDownTime );
            }
            Controls.Add( title );
            Controls.Add( level );
            Controls.Add( ProgressBarCenter );
            Controls.Add( progressEndTime );

            ResumeLayout();
            Visible=true;
        }
        
        /**
        * apply changes to graphic representation
        * Called per frame
        */
        public override void Update() {
            // The offset is reset every frame, so the Defuse shift below applies only while a
            // sabotage is active.
            SetOffset( new Vector3( 0,0,0 ) );

            if( type == IngameProgressType.Defuse ) {
                if( room.ActiveSabotage != null ) {
                    // Moves the clock 70 units along the room's rotated x axis, as SetOffset
                    // applies the room's orientation.
                    SetOffset( new Vector3( 70,0,0 ) );
                    UpdateSabotageProgress();
                    UpdateDefuseProgress();
                } else {
                    // With no active sabotage, both bars, the sabotage lock and the looping defuse
                    // sound are cleared and the clock hides.
                    ResetCoolDownBar();
                    ResetProgressBar();
                    sabotageProgressLocked=false;
                    if( defuseSound != null ) {
                        defuseSound.Dispose();
                        defuseSound=null;
                    }
                    Visible=false;
                    return;
                }
            } else if( room is ResearchRoom ) {
                // A research clock hides unless the room is on the player's station and is either
                // researching or has a sabotage buy timer running.
                if( room.ElevatorStation != ClientMain.App.Player.Station
                    || ( ( room as ResearchRoom ).CurrentResearchTech == null
                    && ( room as ResearchRoom ).SabotageBuyTimer == 0 ) ) {
                    ResetProgressBar();
                    return;
                }
                UpdateResearchProgressBar();
                UpdateSabotageCoolDown();
            } else if( room is CubefarmRoom ) {
                if( room.ElevatorStation != ClientMain.App.Player.Station || ( room as CubefarmRoom ).Process==null ) {
                    ResetProgressBar();
                    return;
                }
                UpdateCubefarmProgressBar();

            } else {
                Visible=false;
                return;
            }


            // Check if visible, because an exception may be thrown when 
            // trying to fetch the product for the production stations
            //  i.e. when it has not been our turn yet.
            if( !Visible ) {
                return;
            }
            base.Update();
        }

        // private methods
        private string GetProgressElementMaterial( int element ) {
            // Zero-pads below 10, e.g. 5 gives "3dClock_Research_Segment05" and 12 gives
            // "3dClock_Research_Segment12".
            if( element < 10 ) {
                return String.Format( "{0}0{1}",PROGRESSPANEL_ELEMENT_RESEARCH_BASE,element );
            } else {
                return String.Format( "{0}{1}",PROGRESSPANEL_ELEMENT_RESEARCH_BASE,element );
            }
        }

        private string GetSabotageElementMaterial( int element ){
            // Only steps 0–9 have a material name; other values return String.Empty.
            if (element <= 9 && element >= 0)
                return String.Format( "{0}{1}",PROGRESSPANEL_ELEMENT_SABOTAGE_BASE,element );
            else
                return String.Empty;
        }

        private void ResetProgressBar() {
            // Counters are reset only when the clock goes from visible to hidden; calls on a
            // hidden clock do nothing. sabotageProgressLocked is not cleared here, so the Defuse
            // path clears it itself.
            if( !Visible ) {
                return;
            }
            Visible=false;
            ProgressBar.MaterialSchemeName=GetProgressElementMaterial( 0 );
            currentbarSegment=1;
            researchProgressLocked=false;
            attributeProgessLocked=false;
        }

        private void ResetCoolDownBar() {
            // The same material GetSabotageElementMaterial(0) would return.
            SabotageCoolDownBar.MaterialSchemeName="3dClock_Sabotage_Segment0";
            CDCurrentBarSegment=1;
            sabotageCooldownLocked=false;
        }

        private void UpdateResearchProgressBar() {
            if( ( room as ResearchRoom ).CurrentResearchTech == null )
                return;
            Visible=true;
            progressEndTime.Time=new TimeData( 0,( room as ResearchRoom ).ResearchTimer );
            coolDownTime.Time=new TimeData( 0,( room as ResearchRoom ).SabotageBuyTimer );
            title.Text=MeasuringUtils.ParseOneLineString( title.TextSchemeName,( room as ResearchRoom ).CurrentResearchTech.Title,title.Width );
            level.Text=MeasuringUtils.ParseOneLineString( level.TextSchemeName,GuiMgr.Loc.Format( "ingame_progress_level",( room as ResearchRoom ).CurrentResearchTech.Level ),level.Width );


            if( !researchProgressLocked ) { // when first time updated
                StartTime=( room as ResearchRoom ).ResearchDuration;
                // Example: a ResearchDuration of 240 gives 10 per segment; segment 1 lights when
                // the timer reaches 230 (delta = 230/230 = 1), and segment 2 lights at 220.
                TimeToUpdate=StartTime / barSegmentsLeft;
                researchProgressLocked=true;
            }
            delta=( room as ResearchRoom ).ResearchTimer / ( StartTime - TimeToUpdate * currentbarSegment );
            // At most one segment moves per call, so a timer that jumps by several thresholds
            // catches up over later frames.
            if( delta <= 1 ) {
                ProgressBar.MaterialSchemeName=GetProgressElementMaterial( currentbarSegment );
                currentbarSegment++;
            }
            // One tick before the end, the full 24-segment ring is shown; at zero the bar resets
            // and hides.
            if( ( room as ResearchRoom ).ResearchTimer == 1 ) {
                ProgressBar.MaterialSchemeName=GetProgressElementMaterial( 24 );
            }
            if( ( room as ResearchRoom ).ResearchTimer == 0 ) {
                ResetProgressBar();
            }


            // Once the cooldown time's Minute part reaches zero or less, the sabotage bar is
            // cleared.
            if( coolDownTime.Time.Minute <= 0 ) {
                ResetCoolDownBar();
            }

        }

        private void UpdateSabotageProgress(){
            try{
                if (room.ActiveSabotage == null)
                    return;
                Visible=true;
                progressEndTime.Time=new TimeData( 0,room.ActiveSabotage.EffectDurationRemaining );
                title.Text=MeasuringUtils.ParseOneLineString( title.TextSchemeName, room.ActiveSabotage.Title, title.Width );
                // Level is shown one-based, as ActiveSabotage.Level + 1.
                level.Text = MeasuringUtils.ParseOneLineString(level.TextSchemeName, GuiMgr.Loc.Format("ingame_progress_level", room.ActiveSabotage.Level + 1), level.Width);
                if (!sabotageProgressLocked){
                    StartTime = room.ActiveSabotage.EffectDuration;
                    TimeToUpdate = StartTime / barSegmentsLeft;
                    sabotageProgressLocked = true;
                }
                // Same threshold rule as the research bar, applied to the remaining effect
                // duration.
                delta = room.ActiveSabotage.EffectDurationRemaining / (StartTime - TimeToUpdate * currentbarSegment);
                if (delta <= 1){
                    ProgressBar.MaterialSchemeName = GetProgressElementMaterial(currentbarSegment);
                    currentbarSegment++;
                }
                if (room.ActiveSabotage.EffectDuration == 1){
                    ProgressBar.MaterialSchemeName = GetProgressElementMaterial(24);
                    ResetProgressBar();
                }
                if (room.ActiveSabotage.EffectDuration == 0){
                    ResetProgressBar();
                }
            } catch (Exception e){
                // Any exception is logged so the frame's update goes on.
                Logging.Error(e);
            }
        }

        private void UpdateDefuseProgress(){
            // A hidden clock clears the sabotage bar first, so each time the clock is shown again
            // the steps start from step 1.
            if (!Visible){
                ResetCoolDownBar();
            }

            if (room.ActiveSabotage == null)
                return;

            // no defuse in progress?
            if (room.ActiveSabotage.DefusingPlayer == null){
                sabotageCooldownLocked = false;
                coolDownTime.Time = new TimeData(0, 0);
                CDCurrentBarSegment = 0;
                SabotageCoolDownBar.MaterialSchemeName = GetSabotageElementMaterial(0);
                if (defuseSound != null){
                    defuseSound.Dispose();
                    defuseSound = null;
                }
                return;
            }
            if (defuseSound == null)
                defuseSound = Client.AudioManager.PlayLoopedEffectEx("sabotage_defuse_loop");

            // time per bar needs to be calculated too
            coolDownTime.Time = new TimeData(
                0, (int) System.Math.Round( ((room.ActiveSabotage.DefuseTimeInMinutes - room.ActiveSabotage.DefusingTimeElapsed) / room.ActiveSabotage.DefusingSpeed))
            );

            if (!sabotageCooldownLocked){
                CDStartTime = room.ActiveSabotage.DefuseTimeInMinutes;
                CDUpdateTime = CDStartTime / CDbarSegmentsleft;
                sabotageCooldownLocked = true;
            }
            // Counts elapsed time up against each step's share, e.g. DefuseTimeInMinutes 9 gives 1
            // per step, so step 3 lights once 3 have elapsed.
            CDDelta = room.ActiveSabotage.DefusingTimeElapsed / (CDUpdateTime*CDCurrentBarSegment);
            if (CDDelta >= 1){
                SabotageCoolDownBar.MaterialSchemeName = GetSabotageElementMaterial(CDCurrentBarSegment);
                CDCurrentBarSegment++;
                // Held at 9, the last step that has a material.
                if (CDCurrentBarSegment > 9) CDCurrentBarSegment = 9;
            }
        }

        private void UpdateSabotageCoolDown(){
            if (!Visible){
                ResetCoolDownBar();
            }


            // A buy timer of zero or less leaves the bar unchanged.
            if ((room as ResearchRoom).SabotageBuyTimer <= 0 )
                return;
            Visible = true;
            coolDownTime.Time = new TimeData(0, (room as ResearchRoom).SabotageBuyTimer);


            progressEndTime.Time=new TimeData( 0,(int)( room as ResearchRoom ).researchTimer );

            if( ( room as ResearchRoom ).CurrentResearchTech == null ) {
                title.Text=MeasuringUtils.ParseOneLineString( title.TextSchemeName,GuiMgr.Loc["ingame_progress_sabotage_timer"],title.Width );
            }

            if( !sabotageCooldownLocked ) {
                // The full cooldown comes from the station's tech tree sabotage_timer modifier,
                // rounded to a whole number.
                CDStartTime=(int)System.Math.Round(room.ElevatorStation.TechTree.modifyValue(TechData.Modifier.sabotage_timer));
                CDUpdateTime=( CDStartTime ) / ( CDbarSegmentsleft );
                sabotageCooldownLocked=true;
            }
            // Counts the buy timer down, e.g. a start of 90 gives 10 per step; step 1 lights when
            // the timer reaches 80.
            CDDelta=( room as ResearchRoom ).SabotageBuyTimer / ( CDStartTime - CDUpdateTime * CDCurrentBarSegment );
            if( CDDelta <= 1 ) {
                SabotageCoolDownBar.MaterialSchemeName=GetSabotageElementMaterial( CDCurrentBarSegment );
                CDCurrentBarSegment++;
                if( CDCurrentBarSegment > 9 ) CDCurrentBarSegment=9;
            }
        }

        private void UpdateCubefarmProgressBar() {
            CubefarmRoom cr=room as CubefarmRoom;

            if( cr.AttributeRiseInProgress ) {
                Visible=true;
                progressEndTime.Time=new TimeData( 0,cr.Process.RemainingDuration );

                if( !cr.Process.LevelUpAttributeIsNull ) {
                    // The title is the localized name of the attribute being raised; the level is
                    // the worker's current value of that attribute plus one.
                    title.Text=MeasuringUtils.ParseOneLineString( title.TextSchemeName, Loc.ConstructedLocaleText("overlay_attributes_{0}_name",(room as CubefarmRoom).Process.LevelUpAttribute.ToString() ),title.Width );
                    level.Text=MeasuringUtils.ParseOneLineString( level.TextSchemeName,GuiMgr.Loc.Format( "ingame_progress_level",( room as CubefarmRoom).Worker.Object[((room as CubefarmRoom)).Process.LevelUpAttribute] + 1 ),level.Width );
                }
                // The start is recorded only while time remains, so a process that has already
                // ended does not record a zero start.
                if( !attributeProgessLocked && ( cr.Process.RemainingDuration != 0 ) ) {
                    StartTime=cr.Process.InitialDuration;
                    TimeToUpdate=StartTime / barSegmentsLeft;
                    attributeProgessLocked=true;
                }
                delta=cr.Process.RemainingDuration / ( StartTime - TimeToUpdate * currentbarSegment );
                if( delta <= 1 ) {
                    // Held at 24 before use, so the ring never asks for a segment past the last.
                    if( currentbarSegment > 24 )
                        currentbarSegment=24;
                    ProgressBar.MaterialSchemeName=GetProgressElementMaterial( currentbarSegment );
                    currentbarSegment++;
                }
                // One tick before the end, the full ring is shown.
                if( cr.Process.RemainingDuration == 1 ) {
                    ProgressBar.MaterialSchemeName=GetProgressElementMaterial( 24 );
                    return;
                }
            } else {
                ResetProgressBar();
            }
        }

        #region IDisposable Members
        protected override void Dispose( bool disposing ) {
            if( disposing ) {
                // These two were removed from the orphan list and may never have joined Controls,
                // so they are disposed here; the defuse sound loop is stopped too.
                if( SabotageCoolDownBar != null )
                    SabotageCoolDownBar.Dispose();
                SabotageCoolDownBar=null;
                if( coolDownTime != null )
                    coolDownTime.Dispose();
                coolDownTime=null;
                if( defuseSound!=null ) {
                    defuseSound.Dispose();
                    defuseSound=null;
                }
            }
            base.Dispose( disposing );
        }

        private void SetOffset( Vector3 offset ) {
            // Rotates the offset by the room's orientation, so the clock stays in the same
            // position relative to the room whichever way it faces.
            Offset3D = room != null ? room.Location.Orientation * offset : offset;
        }
        #endregion
    }
}
