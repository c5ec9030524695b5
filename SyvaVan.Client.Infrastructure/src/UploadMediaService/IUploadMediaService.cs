namespace SyvaVan.Client.Infrastructure.UploadMediaService {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="UploadMediaService.IUploadMediaService")]
    public interface IUploadMediaService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUploadMediaService/UploadFile", ReplyAction="http://tempuri.org/IUploadMediaService/UploadFileResponse")]
        FileUploadResponseMessage UploadFile(FileUploadMessage request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IUploadMediaService/UploadFile", ReplyAction="http://tempuri.org/IUploadMediaService/UploadFileResponse")]
        System.IAsyncResult BeginUploadFile(FileUploadMessage request, System.AsyncCallback callback, object asyncState);
        
        FileUploadResponseMessage EndUploadFile(System.IAsyncResult result);
    }
}
