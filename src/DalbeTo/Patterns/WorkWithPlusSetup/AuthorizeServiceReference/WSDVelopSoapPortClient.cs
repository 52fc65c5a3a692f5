namespace DalbeTo.Patterns.WorkWithPlusSetup.AuthorizeServiceReference {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class WSDVelopSoapPortClient : System.ServiceModel.ClientBase<WSDVelopSoapPort>, WSDVelopSoapPort {
        
        public WSDVelopSoapPortClient() {
        }
        
        public WSDVelopSoapPortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public WSDVelopSoapPortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WSDVelopSoapPortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WSDVelopSoapPortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ExecuteResponse WSDVelopSoapPort.Execute(ExecuteRequest request) {
            return base.Channel.Execute(request);
        }
        
        public int Execute(string Xmltext) {
            ExecuteRequest inValue = new ExecuteRequest();
            inValue.Xmltext = Xmltext;
            ExecuteResponse retVal = ((WSDVelopSoapPort)(this)).Execute(inValue);
            return retVal.Wclnro;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ExecuteResponse> WSDVelopSoapPort.ExecuteAsync(ExecuteRequest request) {
            return base.Channel.ExecuteAsync(request);
        }
        
        public System.Threading.Tasks.Task<ExecuteResponse> ExecuteAsync(string Xmltext) {
            ExecuteRequest inValue = new ExecuteRequest();
            inValue.Xmltext = Xmltext;
            return ((WSDVelopSoapPort)(this)).ExecuteAsync(inValue);
        }
    }
}
