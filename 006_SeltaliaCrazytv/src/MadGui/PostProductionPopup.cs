/*
 * Drives the post-production room's popup. CreatePopup builds it, makes the top program panel
 * accept dropped telecasts, and restores its panels and employees when the room already has a
 * production. A dropped telecast is sent to the server as a start-production message, and the
 * popup itself does not change. Each SimulationUpdate then copies the production's points, maximum
 * and remaining time into the single star bar. Once the telecast is post-produced, it fills the
 * bar and makes the worker quit. IsAllowed decides which dragged items may be dropped.
 */
using Miyagi.Controls;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util.Data;

namespace Seltalia.Crazytv.MadGui
{
    using Size=Miyagi.Core.Size;

    [Network(isNetworked=false)]
    public class PostProductionPopup : ProductionPopup, IPreCheck, IRoomPopup
    {
        public static  PostProductionPopup CreatePopup(string name,PostProductionRoom room)
        {
            // The constructor is private, so this factory is the only way to get a fully wired
            // popup.
            var popup=new PostProductionPopup(name,MAIN_MATERIAL,MIN_SIZE);
            // Room is assigned before any other setup; SimulationUpdate below returns early while
            // it is null.
            popup.Room=room;
            popup.InitializePopup();

            popup.RightMenubarLabel.Text=string.Empty;
            popup.MiddleMenubarLabel.Text=string.Empty;

            popup.SetControlFromPause();

            // The cast holds because InitializeProductionArea returns a PostProductionArea.
            // Dropping on the icon calls FillSlot with the dropped object.
            DragDropData.EnableDrop((popup.productionArea as PostProductionArea).TopProgramPanel.Icon,popup.FillSlot,popup,typeof(Telecast));

            if (popup.Room.Production!=null)
            {
                var productionArea=popup.productionArea as PostProductionArea;
                // CreateBottomProgramm fills the top panel from the room if it is empty and copies
                // that program into the bottom panel. The next line then sets the top panel to the
                // current telecast in every case.
                popup.CreateBottomProgramm(popup.Room.Production as PostProduction);

                productionArea.TopProgramPanel.Program=room.CurrentProduction.Telecast;

                popup.ResetEmployeesArea(EMPLOYEE_PANElS,EMPLOYEES_ROLES,out popup.employees);
            }

            // Runs one update straight away so the star bar shows the current progress before the
            // next simulation tick.
            popup.SimulationUpdate();

            return popup;
        }

        private const int MIN_WIDTH=481;
        private const int MIN_HEIGHT=345;

        private const int EMPLOYEEAREA_WIDTH=132;

        private static readonly Size MIN_SIZE=new Size(MIN_WIDTH,MIN_HEIGHT);

        private static readonly GenderRole[] EMPLOYEES_ROLES=new[]
                {
                    new GenderRole(JobType.PostProducer),
                };

        public const int STARBAR_NUMBER=1;

        private const int EMPLOYEE_PANElS=1;
        private const int EMPLOYEEPANELS_PER_ROW=1;

        private PostProductionPopup(string name,string material,Size size)
                : base(name,material,size)
        {
            MinSize=size;
        }

        public PopupType PopupType
        {
            get { return PopupType.PostProduction; }
        }

        #region From SubScreen,SubRooms

        protected override bool hasLeftPanel()
        {
            return false;
        }

        protected override int GetLeftPanelWidth()
        {
            return 0;
        }

        protected override ListPanel InitializeListArea()
        {
            var listContainer=LayoutUtils.CreateListContainer(Name,68,false);

            return listContainer;
        }

        protected override ProductionArea InitializeProductionArea()
        {
            var productionArea=new PostProductionArea(Name+"_FilmDetail","MiddlePanel");

            return productionArea;
        }

        protected override Panel InitializeEmployeesArea()
        {
            return CreateEmptyEmployeesArea(this,Name,EMPLOYEE_PANElS,out employees);
        }

        #endregion

        #region Gui

        public void SetStarBarValue(int starbarIndex,int value)
        {
            productionArea.SetStarBarValue(starbarIndex,value);
        }

        public void SetStarBarMax(int starbarIndex,int max)
        {
            productionArea.SetStarBarMax(starbarIndex,max);
        }

        public void SetStarBarTime(int starbarIndex,int minutes)
        {
            productionArea.SetStarBarTime(starbarIndex,minutes);
        }

        #endregion

        #region Simulation/Production starting

        public override void SimulationUpdate()
        {
            if (Room==null) return;
            var productionRoom=Room.Production as PostProduction;
            if (productionRoom==null) return;

            // Rebuilds the employee panels when the list is empty, for example after the popup was
            // opened before any production existed.
            if (employees.Count==0) ResetEmployeesArea(EMPLOYEE_PANElS,EMPLOYEES_ROLES,out employees);

            var productionArea=this.productionArea as PostProductionArea;
            // The bottom panel is filled on the first update after a production has been started
            // through FillSlot.
            if (productionArea.BottomProgrammPanel.Program==null)
            {
                CreateBottomProgramm(productionRoom);
            }

            // While work is running, the bar mirrors the production. With MaxPoints 10 and Points
            // 4 it shows 4 of 10, along with the remaining duration.
            if (!productionRoom.Telecast.IsPostProduced)
            {
                SetStarBarMax(0,productionRoom.MaxPoints);
                SetStarBarValue(0,productionRoom.Points);
                SetStarBarTime(0,productionRoom.RemainingDuration);
            }
            else
            {
                // A finished telecast shows a full bar (1 of 1) with no time left.
                SetStarBarMax(0,1);
                SetStarBarValue(0,1);
                SetStarBarTime(0,0);

                productionArea.BottomProgrammPanel.Refresh();

                // The WorkerCount check stops QuitWork(0) from being called again on later updates
                // once the worker has left.
                if (productionRoom.WorkerCount>0) { productionRoom.QuitWork(0); }

            }

            base.SimulationUpdate();
        }

        private void CreateBottomProgramm(PostProduction prod)
        {
            var productionArea=this.productionArea as PostProductionArea;
            if (productionArea.TopProgramPanel.Program==null) productionArea.TopProgramPanel.Program=(Room as PostProductionRoom).CurrentProduction.Telecast;
            if (productionArea.BottomProgrammPanel.Program==null)
            {
                productionArea.BottomProgrammPanel.Program=productionArea.TopProgramPanel.Program;
                // The result icon becomes a move-drag source that carries the telecast, tagged
                // with the production's ObjectId and "result".
                DragDropData.EnableDrag(productionArea.BottomProgrammPanel.Icon, prod.Telecast, new DragDropId(prod.ObjectId,"result"), Miyagi.Core.DragDropEffects.Move);
            }
        }

        private  void DragTelecastRemove()
        {
            var cmd=Room.ProductionFinishedDelegation;
            cmd.Handle();
            Dispose();
        }

        private void FillSlot(object obj)
        {
            var room=Room as PostProductionRoom;
            // Only one production runs per room, so a drop is ignored while one is active.
            if (room.CurrentProduction!=null) return;

            var msg=new GameActions.ClientToServer.StartProductionMessage(room,obj as Telecast,7);
            // The panels change only on later SimulationUpdate calls, after the server has started
            // the production.
            GameActions.ClientToServer.Dispatcher.Dispatch(msg);
        }

        #endregion

        #region IPreCheck Member
        /// <summary>
        /// Most rejections leave rejectionMotiveKey empty; only an already post-produced telecast
        /// gets a feedback key. While a production exists, the item is refused if the points exceed
        /// STARBAR_NUMBER (1) or if it is that production's own telecast. Any News item is refused
        /// as well.
        /// </summary>
        public bool IsAllowed(GameObject item,out string rejectionMotiveKey)
        {
            rejectionMotiveKey=string.Empty;

            if (Room.Production!=null)
            {
                if (Room.Production.Points>STARBAR_NUMBER || (Room.Production as PostProduction).Telecast==item as Telecast)
                {
                    return false;
                }
            }
            if (item is News)
            {
                return false;
            }
            if (item is Telecast && (item as Telecast).IsPostProduced)
            {
                rejectionMotiveKey="feedback_text_21";
                return false;
            }

            return true;
        }
        #endregion

        #region IRoomPopup Members
        public Form OwnerControl
        {
            get { return this; }
        }
        #endregion
    }
}
