namespace DorreVia.MBWCF {
    using System;
    
    
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="MBWCF.IMBWCF")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IMBWCF {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/GetUserMessage", ReplyAction="http://tempuri.org/IMBWCF/GetUserMessageResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(long[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(int[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(double[]))]
        object[] GetUserMessage(string SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/SetViewedMessage", ReplyAction="http://tempuri.org/IMBWCF/SetViewedMessageResponse")]
        void SetViewedMessage(string SessionID, int intId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/GetArbCacheInfo", ReplyAction="http://tempuri.org/IMBWCF/GetArbCacheInfoResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(double[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(long[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(int[]))]
        object[] GetArbCacheInfo(string AdminKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/RestartArbCache", ReplyAction="http://tempuri.org/IMBWCF/RestartArbCacheResponse")]
        void RestartArbCache(string AdminKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/ServerTime", ReplyAction="http://tempuri.org/IMBWCF/ServerTimeResponse")]
        System.DateTime ServerTime();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/GetStats", ReplyAction="http://tempuri.org/IMBWCF/GetStatsResponse")]
        string[] GetStats();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/GetArbs", ReplyAction="http://tempuri.org/IMBWCF/GetArbsResponse")]
        string[] GetArbs(string strSessionId, long lngIdArbServerSession_Prev, long[] lngSIdArb_Last, int[] intSVersionId_Prev, int intMaxBets, int intMaxArbs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/GetArbData", ReplyAction="http://tempuri.org/IMBWCF/GetArbDataResponse")]
        string[] GetArbData(string strSessionID, long lngIdEvent, string strBetSignature);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/GetFavoritesAndDeleted", ReplyAction="http://tempuri.org/IMBWCF/GetFavoritesAndDeletedResponse")]
        string[] GetFavoritesAndDeleted(string strSessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/GetEvent", ReplyAction="http://tempuri.org/IMBWCF/GetEventResponse")]
        string GetEvent(long lngIdEvent);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/GetBets", ReplyAction="http://tempuri.org/IMBWCF/GetBetsResponse")]
        string[] GetBets(int[] intSIdBets);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/MarkArbDeleted", ReplyAction="http://tempuri.org/IMBWCF/MarkArbDeletedResponse")]
        void MarkArbDeleted(string strSessionID, long lngIdEvent, string strBetSignature, bool isDeleted);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/MarkArbFavorite", ReplyAction="http://tempuri.org/IMBWCF/MarkArbFavoriteResponse")]
        void MarkArbFavorite(string strSessionID, long lngIdEvent, string strBetSignature, bool isFavorite);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/MarkArbError", ReplyAction="http://tempuri.org/IMBWCF/MarkArbErrorResponse")]
        void MarkArbError(string strSessionID, long lngIdArb, string strComment);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/GetStakes", ReplyAction="http://tempuri.org/IMBWCF/GetStakesResponse")]
        double[] GetStakes(string strSessionID, int[] intSBets, double[] dblSOdds, int intVersionForced, double dblTotalStake, int intIdOutgoForced);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/GetRegularTemplate", ReplyAction="http://tempuri.org/IMBWCF/GetRegularTemplateResponse")]
        string[] GetRegularTemplate(int IdBetGroup, string BetName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/OddsChanged", ReplyAction="http://tempuri.org/IMBWCF/OddsChangedResponse")]
        void OddsChanged(string SessionID, long IdSiteEventOdds, double Odds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/GetAutoLoginSteps", ReplyAction="http://tempuri.org/IMBWCF/GetAutoLoginStepsResponse")]
        System.Data.DataSet GetAutoLoginSteps(int IdSite);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/GetStartData", ReplyAction="http://tempuri.org/IMBWCF/GetStartDataResponse")]
        string[] GetStartData(string ApplicationID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/UserLogin", ReplyAction="http://tempuri.org/IMBWCF/UserLoginResponse")]
        string[] UserLogin(string ApplicationID, string Username, string Password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/UserLogin_New", ReplyAction="http://tempuri.org/IMBWCF/UserLogin_NewResponse")]
        string[] UserLogin_New(string ApplicationID, string AppSessionID, string AppVersion, string Username, string Password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/UserLogout", ReplyAction="http://tempuri.org/IMBWCF/UserLogoutResponse")]
        void UserLogout(string strSessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/Log", ReplyAction="http://tempuri.org/IMBWCF/LogResponse")]
        void Log(string strApplicationID, string strMessage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/LogOld", ReplyAction="http://tempuri.org/IMBWCF/LogOldResponse")]
        void LogOld(string strFileName, byte[] btSMessage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/UserFilterAdd", ReplyAction="http://tempuri.org/IMBWCF/UserFilterAddResponse")]
        void UserFilterAdd(string SessionID, string FilterName, bool IsDefault, string ForbiddenBookies, string MustHaveBookies, int StartOffset, int MaxNoOfBets, double MinProfit, double MaxProfit);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/UserFilterDelete", ReplyAction="http://tempuri.org/IMBWCF/UserFilterDeleteResponse")]
        void UserFilterDelete(string SessionID, string FilterName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/UserFilterGet", ReplyAction="http://tempuri.org/IMBWCF/UserFilterGetResponse")]
        string[] UserFilterGet(string SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/AppStart", ReplyAction="http://tempuri.org/IMBWCF/AppStartResponse")]
        string AppStart(string ApplicationID, string OSVersion, string AppVersion, string ComputerName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/AppEnd", ReplyAction="http://tempuri.org/IMBWCF/AppEndResponse")]
        void AppEnd(string ApplicationID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/ApplicationID_Old", ReplyAction="http://tempuri.org/IMBWCF/ApplicationID_OldResponse")]
        void ApplicationID_Old(string ApplicationID, [System.ServiceModel.MessageParameterAttribute(Name="ApplicationID_Old")] string ApplicationID_Old1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/Error", ReplyAction="http://tempuri.org/IMBWCF/ErrorResponse")]
        int Error(string AppID, [System.ServiceModel.MessageParameterAttribute(Name="Error")] string Error1, int TL, int SI, byte[] Data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMBWCF/ErrorLogger", ReplyAction="http://tempuri.org/IMBWCF/ErrorLoggerResponse")]
        byte[] ErrorLogger(string SessionID);
    }
}
namespace DorreVia.Windows.Forms
{
    using System;
    using System.Data;



    
    internal delegate void FilterFieldChangedEventHandler (object sender, FilterFieldChangedEventArgs e);
}
