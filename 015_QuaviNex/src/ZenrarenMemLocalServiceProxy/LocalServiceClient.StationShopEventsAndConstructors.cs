namespace QuaviNex.ZenrarenMemLocalServiceProxy {
    using System;
    
    
    public partial class LocalServiceClient : System.ServiceModel.ClientBase<ILocalService>, ILocalService {
        
        public event System.EventHandler<GetLicenseCompletedEventArgs> GetLicenseCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> ClearAllStationCompleted;
        
        public event System.EventHandler<LoginServerCompletedEventArgs> LoginServerCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> LogoutServerCompleted;
        
        public event System.EventHandler<KeepLiveToServerCompletedEventArgs> KeepLiveToServerCompleted;
        
        public event System.EventHandler<GetOnlineClientCompletedEventArgs> GetOnlineClientCompleted;
        
        public event System.EventHandler<AddShopToZenrarenCloudCompletedEventArgs> AddShopToZenrarenCloudCompleted;
        
        public event System.EventHandler<BingdingShopInfoCompletedEventArgs> BingdingShopInfoCompleted;
        
        public event System.EventHandler<RemoveBingdingShopCompletedEventArgs> RemoveBingdingShopCompleted;
        
        public event System.EventHandler<GetTimeCompletedEventArgs> GetTimeCompleted;
        
        public event System.EventHandler<GetShopAgentInfoCompletedEventArgs> GetShopAgentInfoCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> GetShopInfoCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> StartCheckShopStatusCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> OpenTableCompleted;
        
        public event System.EventHandler<GetCurrentUserWorkCompletedEventArgs> GetCurrentUserWorkCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> StartCurrentUserWorkCompleted;
        
        public LocalServiceClient() {
        }
        
        public LocalServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public LocalServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public LocalServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public LocalServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
    }
}
