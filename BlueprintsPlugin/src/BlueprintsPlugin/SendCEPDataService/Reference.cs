namespace BlueprintsPlugin.SendCEPDataService {
    using System.Xml.Serialization;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1434")]
    public delegate void SendCEPDataCompletedEventHandler(object sender, SendCEPDataCompletedEventArgs e);
}
