namespace QuaviNex.ZenrarenMemLocalServiceProxy {
    
    
    public partial class LocalServiceClient : System.ServiceModel.ClientBase<ILocalService>, ILocalService {
        
        /// <remarks/>
        public event System.EventHandler<NoticeSiteOperateCompletedEventArgs> NoticeSiteOperateCompleted;
        
        /// <remarks/>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> DeleteSiteBillCompleted;
        
        /// <remarks/>
        public event System.EventHandler<GetSiteBillsCompletedEventArgs> GetSiteBillsCompleted;
        
        /// <remarks/>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> LockMemberCompleted;
        
        /// <remarks/>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> UnlockMemberCompleted;
        
        /// <remarks/>
        public event System.EventHandler<GetSiteMemberStatusCompletedEventArgs> GetSiteMemberStatusCompleted;
        
        /// <remarks/>
        public event System.EventHandler<GetServerDateTimeCompletedEventArgs> GetServerDateTimeCompleted;
        
        /// <remarks/>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> InitAccessGateCompleted;
        
        /// <remarks/>
        public event System.EventHandler<OpenAccessGateCompletedEventArgs> OpenAccessGateCompleted;
        
        /// <remarks/>
        public event System.EventHandler<ManualOperateGateCompletedEventArgs> ManualOperateGateCompleted;
        
        /// <remarks/>
        public event System.EventHandler<MakeAccessGateQrDataCompletedEventArgs> MakeAccessGateQrDataCompleted;
        
        /// <remarks/>
        public event System.EventHandler<GetTurnstileGatesCompletedEventArgs> GetTurnstileGatesCompleted;
        
        /// <remarks/>
        public event System.EventHandler<GetAccessGateConnStatusCompletedEventArgs> GetAccessGateConnStatusCompleted;
        
        /// <remarks/>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> OperateLightsDeviceCompleted;
        
        /// <remarks/>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> SetBussinessTimeCompleted;
        
        /// <remarks/>
        public event System.EventHandler<GetGoodsInventoryCompletedEventArgs> GetGoodsInventoryCompleted;
        
        /// <remarks/>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> InitAudoDeviceCompleted;
    }
}
