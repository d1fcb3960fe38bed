namespace QuaviNex.ZenrarenMemLocalServiceProxy {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class LocalServiceClient : System.ServiceModel.ClientBase<ILocalService>, ILocalService {
        
        public event System.EventHandler<GetLicenseCompletedEventArgs> GetLicenseCompleted {
            add {
                this.ktcndyb9MQ += value;
            }
            remove {
                this.ktcndyb9MQ -= value;
            }
        }
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> ClearAllStationCompleted {
            add {
                this.w9BnPQUas6 += value;
            }
            remove {
                this.w9BnPQUas6 -= value;
            }
        }
        
        public event System.EventHandler<LoginServerCompletedEventArgs> LoginServerCompleted {
            add {
                this.J0cnuNt1SI += value;
            }
            remove {
                this.J0cnuNt1SI -= value;
            }
        }
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> LogoutServerCompleted {
            add {
                this.EQ1nqs1YEx += value;
            }
            remove {
                this.EQ1nqs1YEx -= value;
            }
        }
        
        public event System.EventHandler<KeepLiveToServerCompletedEventArgs> KeepLiveToServerCompleted {
            add {
                this.kUUnb5d8qT += value;
            }
            remove {
                this.kUUnb5d8qT -= value;
            }
        }
        
        public event System.EventHandler<GetOnlineClientCompletedEventArgs> GetOnlineClientCompleted {
            add {
                this.FsBn7JUPti += value;
            }
            remove {
                this.FsBn7JUPti -= value;
            }
        }
        
        public event System.EventHandler<AddShopToZenrarenCloudCompletedEventArgs> AddShopToZenrarenCloudCompleted {
            add {
                this.MYvnlhZpvH += value;
            }
            remove {
                this.MYvnlhZpvH -= value;
            }
        }
        
        public event System.EventHandler<BingdingShopInfoCompletedEventArgs> BingdingShopInfoCompleted {
            add {
                this.vbSnTemlpU += value;
            }
            remove {
                this.vbSnTemlpU -= value;
            }
        }
        
        public event System.EventHandler<RemoveBingdingShopCompletedEventArgs> RemoveBingdingShopCompleted {
            add {
                this.mLfnEA6taF += value;
            }
            remove {
                this.mLfnEA6taF -= value;
            }
        }
        
        public event System.EventHandler<GetTimeCompletedEventArgs> GetTimeCompleted {
            add {
                this.ffTngVsiFF += value;
            }
            remove {
                this.ffTngVsiFF -= value;
            }
        }
        
        public event System.EventHandler<GetShopAgentInfoCompletedEventArgs> GetShopAgentInfoCompleted {
            add {
                this.frvnOoA7ye += value;
            }
            remove {
                this.frvnOoA7ye -= value;
            }
        }
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> GetShopInfoCompleted {
            add {
                this.Wi8nsZeMTy += value;
            }
            remove {
                this.Wi8nsZeMTy -= value;
            }
        }
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> StartCheckShopStatusCompleted {
            add {
                this.BGDnvOLsed += value;
            }
            remove {
                this.BGDnvOLsed -= value;
            }
        }
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> OpenTableCompleted {
            add {
                this.l9ynwR9BxZ += value;
            }
            remove {
                this.l9ynwR9BxZ -= value;
            }
        }
        
        public event System.EventHandler<GetCurrentUserWorkCompletedEventArgs> GetCurrentUserWorkCompleted {
            add {
                this.TlAnBh24EN += value;
            }
            remove {
                this.TlAnBh24EN -= value;
            }
        }
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> StartCurrentUserWorkCompleted {
            add {
                this.kEZnQdZtQU += value;
            }
            remove {
                this.kEZnQdZtQU -= value;
            }
        }
        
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
