namespace SyvaVan.Client.Infrastructure.DownloadMediaService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="DownloadMediaService.IDownloadMediaService")]
    public interface IDownloadMediaService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDownloadMediaService/GetMedia", ReplyAction="http://tempuri.org/IDownloadMediaService/GetMediaResponse")]
        System.IO.Stream GetMedia(string name);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IDownloadMediaService/GetMedia", ReplyAction="http://tempuri.org/IDownloadMediaService/GetMediaResponse")]
        System.IAsyncResult BeginGetMedia(string name, System.AsyncCallback callback, object asyncState);
        
        System.IO.Stream EndGetMedia(System.IAsyncResult result);
    }
}
