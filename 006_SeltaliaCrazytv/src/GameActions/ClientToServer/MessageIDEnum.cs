/*
 * Numbers the message kinds a client sends to the server, stored in one byte. Values follow
 * declaration order from zero, so inserting, removing or reordering members changes the numeric
 * ids. Both ends must therefore be built from the same member order to agree on what each id
 * means.
 */
namespace Seltalia.Crazytv.GameActions.ClientToServer
{
    public enum MessageIDEnum : byte
    {
        NetSerialized,
        AbortResearch,
        AddToInventory,
        AvatarMove,
        BankingTransaction,
        BuildRoom,
        RemoveRoom,
        ChangeFloor,
        ChangePauseStatus,
        ChangeSpeed,
        ClientJobFinished,
        ClientReadyToGo,
        ClientToServerDelegate,
        DiffuseSabotage,
        ExitGame,
        IncreaseMoney,
        InGameChat,
        ItemCopy,
        ItemMove,
        MoveInventoryToArchive,
        ProductionJobAssignment,
        ResignWorker,
        ResumeDisconnectedGame,
        SaveGame,
        SchedulerAddAdvertising,
        SchedulerAddTelecast,
        SchedulerRemoveAdvertising,
        SchedulerRemoveTelecast,
        SetTelecastFilmlet,
        StartAttributeRise,
        StartProduction,
        StartResearch,
        TriggerSabotage,
        TriggerSabotageSingleplayer,
        ChangeAvatar,
        ChangeWorkerVisibility
    }
}
