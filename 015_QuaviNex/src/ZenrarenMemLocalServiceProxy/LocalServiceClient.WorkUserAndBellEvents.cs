/*
 * Declares, in the partial ILocalService client built on ClientBase, a public completion event for
 * each of several service operations. Each event is an EventHandler typed by its own event-args
 * class, so a handler attached to one event receives only that operation's outcome.
 */
namespace QuaviNex.ZenrarenMemLocalServiceProxy {
    using System;

    public partial class LocalServiceClient : System.ServiceModel.ClientBase<ILocalService>, ILocalService {

        /// <summary>
        /// Each event below has its own backing delegate field. Subscribers of one event are never
        /// affected by subscribing to another.
        /// </summary>
        public event System.EventHandler<GetServerWordUserSortCompletedEventArgs> GetServerWordUserSortCompleted;

        public event System.EventHandler<GetNextWordUserCompletedEventArgs> GetNextWordUserCompleted;

        /// <summary>
        /// Plain AsyncCompletedEventArgs carries only Error, Cancelled and UserState, so handlers
        /// of this event get no result value.
        /// </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> SetWordUserBellCompleted;

        public event System.EventHandler<ResetWordUserBellCompletedEventArgs> ResetWordUserBellCompleted;

        public event System.EventHandler<AdjustmentWordUserQueueCompletedEventArgs> AdjustmentWordUserQueueCompleted;

        public event System.EventHandler<InstallBellDeviceCompletedEventArgs> InstallBellDeviceCompleted;

        public event System.EventHandler<UnInstallBellDeviceCompletedEventArgs> UnInstallBellDeviceCompleted;

        public event System.EventHandler<ConnectionBellDeviceCompletedEventArgs> ConnectionBellDeviceCompleted;

        /// <summary>
        /// This event and the two after it also use plain AsyncCompletedEventArgs, so they report
        /// only error, cancellation and user state.
        /// </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> DownloadDataCompleted;

        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> DownWelcomCompleted;

        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> DownRecommendCompleted;

        public event System.EventHandler<SendTextCompletedEventArgs> SendTextCompleted;

        public event System.EventHandler<SendSoundCompletedEventArgs> SendSoundCompleted;

        public event System.EventHandler<GetBellDrviceDataDownloadResCompletedEventArgs> GetBellDrviceDataDownloadResCompleted;

        /// <summary>
        /// Device-list updates report completion the same way, without a result payload.
        /// </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> UpdateBellDeviceListCompleted;

        public event System.EventHandler<GetSvrClientVersionCompletedEventArgs> GetSvrClientVersionCompleted;

        public event System.EventHandler<TransferFileByteCompletedEventArgs> TransferFileByteCompleted;
    }
}
