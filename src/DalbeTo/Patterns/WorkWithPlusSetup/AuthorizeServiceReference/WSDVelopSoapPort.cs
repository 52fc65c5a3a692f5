namespace DalbeTo.Patterns.WorkWithPlusSetup.AuthorizeServiceReference {
    
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(Namespace="RequestKey", ConfigurationName="AuthorizeServiceReference.WSDVelopSoapPort")]
    public interface WSDVelopSoapPort {
        
        // CODEGEN: Generating message contract since the wrapper name (ExecuteRequest) of message Execute does not match the default value (Execute)
        [global::System.ServiceModel.OperationContractAttribute(Action="RequestKeyaction/AWSDVELOP.Execute", ReplyAction="*")]
        ExecuteResponse Execute(ExecuteRequest request);
        
        /// <summary>
        /// Keeps the same Action as Execute so WCF treats this Task-returning method as the same
        /// operation; changing either Action alone would break that pairing.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="RequestKeyaction/AWSDVELOP.Execute", ReplyAction="*")]
        global::System.Threading.Tasks.Task<ExecuteResponse> ExecuteAsync(ExecuteRequest request);
    }
}
