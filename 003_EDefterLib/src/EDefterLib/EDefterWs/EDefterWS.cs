namespace EDefterLib.EDefterWs {
    using System.ServiceModel;
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://webservice.edefter.gib.gov.tr/", ConfigurationName="EDefterWs.EDefterWS")]
    [ComVisible(false)]
    public interface EDefterWS {
        
        // CODEGEN: 'http://edefter.gib.gov.tr/edefter/webservice/ws/GIBUyumEDefterBEInterface?xsd=1' niteliğindeki 'return' üst öğesi yansıtçısı.
        [System.ServiceModel.OperationContractAttribute(Action="urn:SendDocumentFile", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.FaultContractAttribute(typeof(EDefterLib.EDefterWs.WSFault), Action="urn:SendDocumentFile", Name="WSFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        EDefterLib.EDefterWs.sendDocumentFileResponse sendDocumentFile(EDefterLib.EDefterWs.sendDocumentFile request);

        // CODEGEN: 'http://edefter.gib.gov.tr/edefter/webservice/ws/GIBUyumEDefterBEInterface?xsd=1' niteliğindeki 'return' üst öğesi yansıtçısı.
        [System.ServiceModel.OperationContractAttribute(Action="urn:GetBatchStatus", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.FaultContractAttribute(typeof(EDefterLib.EDefterWs.WSFault), Action="urn:GetBatchStatus", Name="WSFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        EDefterLib.EDefterWs.getBatchStatusResponse getBatchStatus(EDefterLib.EDefterWs.getBatchStatus request);

        // CODEGEN: 'http://edefter.gib.gov.tr/edefter/webservice/ws/GIBUyumEDefterBEInterface?xsd=1' niteliğindeki 'return' üst öğesi yansıtçısı.
        [System.ServiceModel.OperationContractAttribute(Action="urn:ReceiveDocumentFile", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.FaultContractAttribute(typeof(EDefterLib.EDefterWs.WSFault), Action="urn:ReceiveDocumentFile", Name="WSFault")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        EDefterLib.EDefterWs.receiveDocumentFileResponse receiveDocumentFile(EDefterLib.EDefterWs.receiveDocumentFile request);
    }
}
