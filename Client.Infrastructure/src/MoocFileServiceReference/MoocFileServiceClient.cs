namespace Client.Infrastructure.MoocFileServiceReference {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class MoocFileServiceClient : System.ServiceModel.ClientBase<Client.Infrastructure.MoocFileServiceReference.IMoocFileService>, IMoocFileService {
        
        public MoocFileServiceClient() {
        }
        
        public MoocFileServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public MoocFileServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public MoocFileServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public MoocFileServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.IO.Stream Download(string url) {
            return base.Channel.Download(url);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Client.Infrastructure.MoocFileServiceReference.CloudProcessInfo Client.Infrastructure.MoocFileServiceReference.IMoocFileService.UploadAndBackUp(Client.Infrastructure.MoocFileServiceReference.SakaiRegisterInfo request) {
            return base.Channel.UploadAndBackUp(request);
        }
        
        public bool UploadAndBackUp(
                    string M01_FileName, 
                    long M02_FileLength, 
                    string M03_BucketId, 
                    System.IO.Stream FileStream, 
                    out string M11_SourceUrl, 
                    out long M12_SourceSize, 
                    out string M13_SourceMimeType, 
                    out string M21_PreviewUrl, 
                    out long M22_PreviewSize, 
                    out string M23_PreviewMimeType, 
                    out string MZZ_ErrorMessage) {
            Client.Infrastructure.MoocFileServiceReference.SakaiRegisterInfo inValue = new Client.Infrastructure.MoocFileServiceReference.SakaiRegisterInfo();
            inValue.M01_FileName = M01_FileName;
            inValue.M02_FileLength = M02_FileLength;
            inValue.M03_BucketId = M03_BucketId;
            inValue.FileStream = FileStream;
            Client.Infrastructure.MoocFileServiceReference.CloudProcessInfo retVal = ((Client.Infrastructure.MoocFileServiceReference.IMoocFileService)(this)).UploadAndBackUp(inValue);
            M11_SourceUrl = retVal.M11_SourceUrl;
            M12_SourceSize = retVal.M12_SourceSize;
            M13_SourceMimeType = retVal.M13_SourceMimeType;
            M21_PreviewUrl = retVal.M21_PreviewUrl;
            M22_PreviewSize = retVal.M22_PreviewSize;
            M23_PreviewMimeType = retVal.M23_PreviewMimeType;
            MZZ_ErrorMessage = retVal.MZZ_ErrorMessage;
            return retVal.M00_Succeeded;
        }
        
        public void ConcelUpLoad(string uploadFileName) {
            base.Channel.ConcelUpLoad(uploadFileName);
        }
        
        public bool GetServiceState() {
            return base.Channel.GetServiceState();
        }
        
        public void ConvertAndSaveToCloud(string fileName, long fileLength, string Bucketid, string filePath, string fileID) {
            base.Channel.ConvertAndSaveToCloud(fileName, fileLength, Bucketid, filePath, fileID);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Client.Infrastructure.MoocFileServiceReference.CloudProcessInfo Client.Infrastructure.MoocFileServiceReference.IMoocFileService.DealAfterUpload(Client.Infrastructure.MoocFileServiceReference.SakaiRegisterInfo request) {
            return base.Channel.DealAfterUpload(request);
        }
        
        public bool DealAfterUpload(
                    string M01_FileName, 
                    long M02_FileLength, 
                    string M03_BucketId, 
                    System.IO.Stream FileStream, 
                    out string M11_SourceUrl, 
                    out long M12_SourceSize, 
                    out string M13_SourceMimeType, 
                    out string M21_PreviewUrl, 
                    out long M22_PreviewSize, 
                    out string M23_PreviewMimeType, 
                    out string MZZ_ErrorMessage) {
            Client.Infrastructure.MoocFileServiceReference.SakaiRegisterInfo inValue = new Client.Infrastructure.MoocFileServiceReference.SakaiRegisterInfo();
            inValue.M01_FileName = M01_FileName;
            inValue.M02_FileLength = M02_FileLength;
            inValue.M03_BucketId = M03_BucketId;
            inValue.FileStream = FileStream;
            Client.Infrastructure.MoocFileServiceReference.CloudProcessInfo retVal = ((Client.Infrastructure.MoocFileServiceReference.IMoocFileService)(this)).DealAfterUpload(inValue);
            M11_SourceUrl = retVal.M11_SourceUrl;
            M12_SourceSize = retVal.M12_SourceSize;
            M13_SourceMimeType = retVal.M13_SourceMimeType;
            M21_PreviewUrl = retVal.M21_PreviewUrl;
            M22_PreviewSize = retVal.M22_PreviewSize;
            M23_PreviewMimeType = retVal.M23_PreviewMimeType;
            MZZ_ErrorMessage = retVal.MZZ_ErrorMessage;
            return retVal.M00_Succeeded;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Client.Infrastructure.MoocFileServiceReference.SaveTempFilesResponse Client.Infrastructure.MoocFileServiceReference.IMoocFileService.SaveTempFiles(Client.Infrastructure.MoocFileServiceReference.SakaiRegisterInfo request) {
            return base.Channel.SaveTempFiles(request);
        }
        
        public void SaveTempFiles(string M01_FileName, long M02_FileLength, string M03_BucketId, System.IO.Stream FileStream) {
            Client.Infrastructure.MoocFileServiceReference.SakaiRegisterInfo inValue = new Client.Infrastructure.MoocFileServiceReference.SakaiRegisterInfo();
            inValue.M01_FileName = M01_FileName;
            inValue.M02_FileLength = M02_FileLength;
            inValue.M03_BucketId = M03_BucketId;
            inValue.FileStream = FileStream;
            ((Client.Infrastructure.MoocFileServiceReference.IMoocFileService)(this)).SaveTempFiles(inValue);
        }
        
        public void DeleteFils() {
            base.Channel.DeleteFils();
        }
        
        public bool DeleteTempFil(string tempFileName) {
            return base.Channel.DeleteTempFil(tempFileName);
        }
    }
}
