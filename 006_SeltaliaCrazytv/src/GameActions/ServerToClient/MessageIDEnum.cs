/*
 * Numbers the message kinds the server sends to clients, stored in one byte. Values follow
 * declaration order from zero, so any insertion or reordering shifts the ids, and both ends must
 * use the same member order.
 */
namespace Seltalia.Crazytv.GameActions.ServerToClient
{
    public enum MessageIDEnum : byte
    {
        Example,
        AttributeRaised,
        ClosePopup,
        GuiUpdateRequired,
        MoneyNotification,
        NotifyFloorChanged,
        SabotageFinished,
        SabotageTriggered,
        TechTreeChanged,
        WorkerChanged,
        PlayAudio,
        ScheduleUpdate,
        DayEnded,
        ProductionFinished,
        BindStudioWorker,
        SmallEventMessage,
        BigEventMessage,
        GameOver,
        BindNewsroomWorker,
        RedistributeSammiesToExecutiveMessage,
        MoneyChanged,
        AdContractSigned,
        InitMission,
        DisconnectedMessage,
        ResumeDisconnectedGameMessage,
        InGameChatMessage,
        PdaUpdate,
        ShowFeedback,
        SaveFinished,
        StatusMessage
    }
}
