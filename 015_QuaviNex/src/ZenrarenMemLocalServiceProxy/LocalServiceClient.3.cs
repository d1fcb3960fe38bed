namespace QuaviNex.ZenrarenMemLocalServiceProxy {
    using System;

    public partial class LocalServiceClient : System.ServiceModel.ClientBase<ILocalService>, ILocalService {

        /// <summary>
        /// Each event below has its own backing delegate field, and every add/remove pair follows
        /// the same Combine/Remove rules described for this one. Subscribers of one event are never
        /// affected by subscribing to another.
        /// </summary>
        public event System.EventHandler<GetServerWordUserSortCompletedEventArgs> GetServerWordUserSortCompleted {
            add {
                // Delegate.Combine returns a new delegate instead of changing the old one, so the
                // field must be reassigned. The cast is needed because Combine returns the base
                // Delegate type. If the field is null, the result is just value. If value is null,
                // the field is left as it was. Adding the same handler twice makes it run twice
                // per completion.
                this.qfsnjiIQoA = (System.EventHandler<GetServerWordUserSortCompletedEventArgs>)System.Delegate.Combine(this.qfsnjiIQoA, value);
            }
            remove {
                // Delegate.Remove drops only the last matching entry from the invocation list, so
                // a handler added twice needs two removals. Removing a handler that was never
                // added leaves the field unchanged. Removing the only remaining handler sets the
                // field back to null.
                this.qfsnjiIQoA = (System.EventHandler<GetServerWordUserSortCompletedEventArgs>)System.Delegate.Remove(this.qfsnjiIQoA, value);
            }
        }

        public event System.EventHandler<GetNextWordUserCompletedEventArgs> GetNextWordUserCompleted {
            add {
                this.skDnJ9sfa6 = (System.EventHandler<GetNextWordUserCompletedEventArgs>)System.Delegate.Combine(this.skDnJ9sfa6, value);
            }
            remove {
                this.skDnJ9sfa6 = (System.EventHandler<GetNextWordUserCompletedEventArgs>)System.Delegate.Remove(this.skDnJ9sfa6, value);
            }
        }

        /// <summary>
        /// This event uses plain AsyncCompletedEventArgs, so handlers get only Error, Cancelled and
        /// UserState. No result value comes with the completion.
        /// </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> SetWordUserBellCompleted {
            add {
                this.VNmn1CHDYl = (System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs>)System.Delegate.Combine(this.VNmn1CHDYl, value);
            }
            remove {
                this.VNmn1CHDYl = (System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs>)System.Delegate.Remove(this.VNmn1CHDYl, value);
            }
        }

        public event System.EventHandler<ResetWordUserBellCompletedEventArgs> ResetWordUserBellCompleted {
            add {
                this.cfBnRfgvWK = (System.EventHandler<ResetWordUserBellCompletedEventArgs>)System.Delegate.Combine(this.cfBnRfgvWK, value);
            }
            remove {
                this.cfBnRfgvWK = (System.EventHandler<ResetWordUserBellCompletedEventArgs>)System.Delegate.Remove(this.cfBnRfgvWK, value);
            }
        }

        public event System.EventHandler<AdjustmentWordUserQueueCompletedEventArgs> AdjustmentWordUserQueueCompleted {
            add {
                this.XtJnNNjBi0 = (System.EventHandler<AdjustmentWordUserQueueCompletedEventArgs>)System.Delegate.Combine(this.XtJnNNjBi0, value);
            }
            remove {
                this.XtJnNNjBi0 = (System.EventHandler<AdjustmentWordUserQueueCompletedEventArgs>)System.Delegate.Remove(this.XtJnNNjBi0, value);
            }
        }

        public event System.EventHandler<InstallBellDeviceCompletedEventArgs> InstallBellDeviceCompleted {
            add {
                this.Pf4nAXqDKJ = (System.EventHandler<InstallBellDeviceCompletedEventArgs>)System.Delegate.Combine(this.Pf4nAXqDKJ, value);
            }
            remove {
                this.Pf4nAXqDKJ = (System.EventHandler<InstallBellDeviceCompletedEventArgs>)System.Delegate.Remove(this.Pf4nAXqDKJ, value);
            }
        }

        public event System.EventHandler<UnInstallBellDeviceCompletedEventArgs> UnInstallBellDeviceCompleted {
            add {
                this.DaJnzSdw7s = (System.EventHandler<UnInstallBellDeviceCompletedEventArgs>)System.Delegate.Combine(this.DaJnzSdw7s, value);
            }
            remove {
                this.DaJnzSdw7s = (System.EventHandler<UnInstallBellDeviceCompletedEventArgs>)System.Delegate.Remove(this.DaJnzSdw7s, value);
            }
        }

        public event System.EventHandler<ConnectionBellDeviceCompletedEventArgs> ConnectionBellDeviceCompleted {
            add {
                this.vJQHpJiQS8 = (System.EventHandler<ConnectionBellDeviceCompletedEventArgs>)System.Delegate.Combine(this.vJQHpJiQS8, value);
            }
            remove {
                this.vJQHpJiQS8 = (System.EventHandler<ConnectionBellDeviceCompletedEventArgs>)System.Delegate.Remove(this.vJQHpJiQS8, value);
            }
        }

        /// <summary>
        /// Like SetWordUserBellCompleted, this event carries plain AsyncCompletedEventArgs, so a
        /// handler can learn only whether the call failed or was cancelled.
        /// </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> DownloadDataCompleted {
            add {
                this.X7fHkWHdZK = (System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs>)System.Delegate.Combine(this.X7fHkWHdZK, value);
            }
            remove {
                this.X7fHkWHdZK = (System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs>)System.Delegate.Remove(this.X7fHkWHdZK, value);
            }
        }

        /// <summary>
        /// This event carries no result either. Handlers can inspect only Error, Cancelled and
        /// UserState.
        /// </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> DownWelcomCompleted {
            add {
                this.S9QH8WLT76 = (System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs>)System.Delegate.Combine(this.S9QH8WLT76, value);
            }
            remove {
                this.S9QH8WLT76 = (System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs>)System.Delegate.Remove(this.S9QH8WLT76, value);
            }
        }

        /// <summary>
        /// This event carries plain AsyncCompletedEventArgs with no result value.
        /// </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> DownRecommendCompleted {
            add {
                this.lRJHGkx1vn = (System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs>)System.Delegate.Combine(this.lRJHGkx1vn, value);
            }
            remove {
                this.lRJHGkx1vn = (System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs>)System.Delegate.Remove(this.lRJHGkx1vn, value);
            }
        }

        public event System.EventHandler<SendTextCompletedEventArgs> SendTextCompleted {
            add {
                this.T0gH5EpaJs = (System.EventHandler<SendTextCompletedEventArgs>)System.Delegate.Combine(this.T0gH5EpaJs, value);
            }
            remove {
                this.T0gH5EpaJs = (System.EventHandler<SendTextCompletedEventArgs>)System.Delegate.Remove(this.T0gH5EpaJs, value);
            }
        }

        public event System.EventHandler<SendSoundCompletedEventArgs> SendSoundCompleted {
            add {
                this.YrGH2RMT31 = (System.EventHandler<SendSoundCompletedEventArgs>)System.Delegate.Combine(this.YrGH2RMT31, value);
            }
            remove {
                this.YrGH2RMT31 = (System.EventHandler<SendSoundCompletedEventArgs>)System.Delegate.Remove(this.YrGH2RMT31, value);
            }
        }

        public event System.EventHandler<GetBellDrviceDataDownloadResCompletedEventArgs> GetBellDrviceDataDownloadResCompleted {
            add {
                this.WigHCoBfFq = (System.EventHandler<GetBellDrviceDataDownloadResCompletedEventArgs>)System.Delegate.Combine(this.WigHCoBfFq, value);
            }
            remove {
                this.WigHCoBfFq = (System.EventHandler<GetBellDrviceDataDownloadResCompletedEventArgs>)System.Delegate.Remove(this.WigHCoBfFq, value);
            }
        }

        /// <summary>
        /// The device list update reports completion only, with no returned data in its event
        /// arguments.
        /// </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> UpdateBellDeviceListCompleted {
            add {
                this.mDNHrQrrk2 = (System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs>)System.Delegate.Combine(this.mDNHrQrrk2, value);
            }
            remove {
                this.mDNHrQrrk2 = (System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs>)System.Delegate.Remove(this.mDNHrQrrk2, value);
            }
        }

        public event System.EventHandler<GetSvrClientVersionCompletedEventArgs> GetSvrClientVersionCompleted {
            add {
                this.FylHxvSrfk = (System.EventHandler<GetSvrClientVersionCompletedEventArgs>)System.Delegate.Combine(this.FylHxvSrfk, value);
            }
            remove {
                this.FylHxvSrfk = (System.EventHandler<GetSvrClientVersionCompletedEventArgs>)System.Delegate.Remove(this.FylHxvSrfk, value);
            }
        }

        public event System.EventHandler<TransferFileByteCompletedEventArgs> TransferFileByteCompleted {
            add {
                this.pRWHn5dBXN = (System.EventHandler<TransferFileByteCompletedEventArgs>)System.Delegate.Combine(this.pRWHn5dBXN, value);
            }
            remove {
                this.pRWHn5dBXN = (System.EventHandler<TransferFileByteCompletedEventArgs>)System.Delegate.Remove(this.pRWHn5dBXN, value);
            }
        }
    }
}
