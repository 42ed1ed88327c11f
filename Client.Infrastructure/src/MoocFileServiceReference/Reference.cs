namespace Client.Infrastructure.MoocFileServiceReference {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SaveTempFilesResponse {
        
        public SaveTempFilesResponse() {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SakaiRegisterInfo", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class SakaiRegisterInfo {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public string M01_FileName;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public long M02_FileLength;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public string M03_BucketId;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public System.IO.Stream FileStream;

        public SakaiRegisterInfo() {
        }
        
        public SakaiRegisterInfo(string M01_FileName, long M02_FileLength, string M03_BucketId, System.IO.Stream FileStream) {
            this.M01_FileName = M01_FileName;
            this.M02_FileLength = M02_FileLength;
            this.M03_BucketId = M03_BucketId;
            this.FileStream = FileStream;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CloudProcessInfo", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class CloudProcessInfo {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public bool M00_Succeeded;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public string M11_SourceUrl;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public long M12_SourceSize;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public string M13_SourceMimeType;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public string M21_PreviewUrl;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public long M22_PreviewSize;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public string M23_PreviewMimeType;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public string MZZ_ErrorMessage;

        public CloudProcessInfo() {
        }
        
        public CloudProcessInfo(bool M00_Succeeded, string M11_SourceUrl, long M12_SourceSize, string M13_SourceMimeType, string M21_PreviewUrl, long M22_PreviewSize, string M23_PreviewMimeType, string MZZ_ErrorMessage) {
            this.M00_Succeeded = M00_Succeeded;
            this.M11_SourceUrl = M11_SourceUrl;
            this.M12_SourceSize = M12_SourceSize;
            this.M13_SourceMimeType = M13_SourceMimeType;
            this.M21_PreviewUrl = M21_PreviewUrl;
            this.M22_PreviewSize = M22_PreviewSize;
            this.M23_PreviewMimeType = M23_PreviewMimeType;
            this.MZZ_ErrorMessage = MZZ_ErrorMessage;
        }
    }
}
