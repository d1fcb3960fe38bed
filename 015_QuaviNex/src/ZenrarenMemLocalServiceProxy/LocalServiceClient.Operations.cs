// Operations of ILocalService that the program calls through DataServerHelper.IServer and that
// the generated client partials do not carry.
namespace QuaviNex.ZenrarenMemLocalServiceProxy {
    
    public partial class LocalServiceClient {
        
        public void OpenOnlineBox(string handNo) {
            base.Channel.OpenOnlineBox(handNo);
        }
        
        public System.IAsyncResult BeginOpenOnlineBox(string handNo, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginOpenOnlineBox(handNo, callback, asyncState);
        }
        
        public void EndOpenOnlineBox(System.IAsyncResult result) {
            base.Channel.EndOpenOnlineBox(result);
        }
        
        public void upDataEmpInfo(int staffPk) {
            base.Channel.upDataEmpInfo(staffPk);
        }
        
        public void SendBZQSoundRemind(object bzqInfo, string content) {
            base.Channel.SendBZQSoundRemind(bzqInfo, content);
        }
        
        public void OperateLampControl(string moduleNumber, string switchNo, bool isOpenLight, string reserved1, string reserved2) {
            base.Channel.OperateLampControl(moduleNumber, switchNo, isOpenLight, reserved1, reserved2);
        }
    }
}
