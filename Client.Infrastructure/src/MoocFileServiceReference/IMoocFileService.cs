namespace Client.Infrastructure.MoocFileServiceReference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="MoocFileServiceReference.IMoocFileService")]
    public interface IMoocFileService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMoocFileService/Download", ReplyAction="http://tempuri.org/IMoocFileService/DownloadResponse")]
        System.IO.Stream Download(string url);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMoocFileService/UploadAndBackUp", ReplyAction="http://tempuri.org/IMoocFileService/UploadAndBackUpResponse")]
        Client.Infrastructure.MoocFileServiceReference.CloudProcessInfo UploadAndBackUp(Client.Infrastructure.MoocFileServiceReference.SakaiRegisterInfo request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMoocFileService/ConcelUpLoad", ReplyAction="http://tempuri.org/IMoocFileService/ConcelUpLoadResponse")]
        void ConcelUpLoad(string uploadFileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMoocFileService/GetServiceState", ReplyAction="http://tempuri.org/IMoocFileService/GetServiceStateResponse")]
        bool GetServiceState();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMoocFileService/ConvertAndSaveToCloud", ReplyAction="http://tempuri.org/IMoocFileService/ConvertAndSaveToCloudResponse")]
        void ConvertAndSaveToCloud(string fileName, long fileLength, string Bucketid, string filePath, string fileID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMoocFileService/DealAfterUpload", ReplyAction="http://tempuri.org/IMoocFileService/DealAfterUploadResponse")]
        Client.Infrastructure.MoocFileServiceReference.CloudProcessInfo DealAfterUpload(Client.Infrastructure.MoocFileServiceReference.SakaiRegisterInfo request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMoocFileService/SaveTempFiles", ReplyAction="http://tempuri.org/IMoocFileService/SaveTempFilesResponse")]
        Client.Infrastructure.MoocFileServiceReference.SaveTempFilesResponse SaveTempFiles(Client.Infrastructure.MoocFileServiceReference.SakaiRegisterInfo request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMoocFileService/DeleteFils", ReplyAction="http://tempuri.org/IMoocFileService/DeleteFilsResponse")]
        void DeleteFils();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMoocFileService/DeleteTempFil", ReplyAction="http://tempuri.org/IMoocFileService/DeleteTempFilResponse")]
        bool DeleteTempFil(string tempFileName);
    }
}
