namespace JalvaVel.PMS2WEB {
using System.Xml.Serialization;
using System.Web.Services.Protocols;
using System.Web.Services;


/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4927")]
public delegate void DeleteVenueChannelsCompletedEventHandler(object sender, DeleteVenueChannelsCompletedEventArgs e);
}
