namespace DorreVia.MBWCF {
    using System;
    
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IMBWCFChannel : DorreVia.MBWCF.IMBWCF, System.ServiceModel.IClientChannel {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class MBWCFClient : System.ServiceModel.ClientBase<DorreVia.MBWCF.IMBWCF>, DorreVia.MBWCF.IMBWCF {
        
        public MBWCFClient() {
        }
        
        public MBWCFClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public MBWCFClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public MBWCFClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public MBWCFClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public object[] GetUserMessage(string SessionID) {
            return base.Channel.GetUserMessage(SessionID);
        }
        
        public void SetViewedMessage(string SessionID, int intId) {
            base.Channel.SetViewedMessage(SessionID, intId);
        }
        
        public object[] GetArbCacheInfo(string AdminKey) {
            return base.Channel.GetArbCacheInfo(AdminKey);
        }
        
        public void RestartArbCache(string AdminKey) {
            base.Channel.RestartArbCache(AdminKey);
        }
        
        public System.DateTime ServerTime() {
            return base.Channel.ServerTime();
        }
        
        public string[] GetStats() {
            return base.Channel.GetStats();
        }
        
        public string[] GetArbs(string strSessionId, long lngIdArbServerSession_Prev, long[] lngSIdArb_Last, int[] intSVersionId_Prev, int intMaxBets, int intMaxArbs) {
            return base.Channel.GetArbs(strSessionId, lngIdArbServerSession_Prev, lngSIdArb_Last, intSVersionId_Prev, intMaxBets, intMaxArbs);
        }
        
        public string[] GetArbData(string strSessionID, long lngIdEvent, string strBetSignature) {
            return base.Channel.GetArbData(strSessionID, lngIdEvent, strBetSignature);
        }
        
        public string[] GetFavoritesAndDeleted(string strSessionID) {
            return base.Channel.GetFavoritesAndDeleted(strSessionID);
        }
        
        public string GetEvent(long lngIdEvent) {
            return base.Channel.GetEvent(lngIdEvent);
        }
        
        public string[] GetBets(int[] intSIdBets) {
            return base.Channel.GetBets(intSIdBets);
        }
        
        public void MarkArbDeleted(string strSessionID, long lngIdEvent, string strBetSignature, bool isDeleted) {
            base.Channel.MarkArbDeleted(strSessionID, lngIdEvent, strBetSignature, isDeleted);
        }
        
        public void MarkArbFavorite(string strSessionID, long lngIdEvent, string strBetSignature, bool isFavorite) {
            base.Channel.MarkArbFavorite(strSessionID, lngIdEvent, strBetSignature, isFavorite);
        }
        
        public void MarkArbError(string strSessionID, long lngIdArb, string strComment) {
            base.Channel.MarkArbError(strSessionID, lngIdArb, strComment);
        }
        
        public double[] GetStakes(string strSessionID, int[] intSBets, double[] dblSOdds, int intVersionForced, double dblTotalStake, int intIdOutgoForced) {
            return base.Channel.GetStakes(strSessionID, intSBets, dblSOdds, intVersionForced, dblTotalStake, intIdOutgoForced);
        }
        
        public string[] GetRegularTemplate(int IdBetGroup, string BetName) {
            return base.Channel.GetRegularTemplate(IdBetGroup, BetName);
        }
        
        public void OddsChanged(string SessionID, long IdSiteEventOdds, double Odds) {
            base.Channel.OddsChanged(SessionID, IdSiteEventOdds, Odds);
        }
        
        public System.Data.DataSet GetAutoLoginSteps(int IdSite) {
            return base.Channel.GetAutoLoginSteps(IdSite);
        }
        
        public string[] GetStartData(string ApplicationID) {
            return base.Channel.GetStartData(ApplicationID);
        }
        
        public string[] UserLogin(string ApplicationID, string Username, string Password) {
            return base.Channel.UserLogin(ApplicationID, Username, Password);
        }
        
        public string[] UserLogin_New(string ApplicationID, string AppSessionID, string AppVersion, string Username, string Password) {
            return base.Channel.UserLogin_New(ApplicationID, AppSessionID, AppVersion, Username, Password);
        }
        
        public void UserLogout(string strSessionID) {
            base.Channel.UserLogout(strSessionID);
        }
        
        public void Log(string strApplicationID, string strMessage) {
            base.Channel.Log(strApplicationID, strMessage);
        }
        
        public void LogOld(string strFileName, byte[] btSMessage) {
            base.Channel.LogOld(strFileName, btSMessage);
        }
        
        public void UserFilterAdd(string SessionID, string FilterName, bool IsDefault, string ForbiddenBookies, string MustHaveBookies, int StartOffset, int MaxNoOfBets, double MinProfit, double MaxProfit) {
            base.Channel.UserFilterAdd(SessionID, FilterName, IsDefault, ForbiddenBookies, MustHaveBookies, StartOffset, MaxNoOfBets, MinProfit, MaxProfit);
        }
        
        public void UserFilterDelete(string SessionID, string FilterName) {
            base.Channel.UserFilterDelete(SessionID, FilterName);
        }
        
        public string[] UserFilterGet(string SessionID) {
            return base.Channel.UserFilterGet(SessionID);
        }
        
        public string AppStart(string ApplicationID, string OSVersion, string AppVersion, string ComputerName) {
            return base.Channel.AppStart(ApplicationID, OSVersion, AppVersion, ComputerName);
        }
        
        public void AppEnd(string ApplicationID) {
            base.Channel.AppEnd(ApplicationID);
        }
        
        public void ApplicationID_Old(string ApplicationID, string ApplicationID_Old1) {
            base.Channel.ApplicationID_Old(ApplicationID, ApplicationID_Old1);
        }
        
        public int Error(string AppID, string Error1, int TL, int SI, byte[] Data) {
            return base.Channel.Error(AppID, Error1, TL, SI, Data);
        }
        
        public byte[] ErrorLogger(string SessionID) {
            return base.Channel.ErrorLogger(SessionID);
        }
    }
}
