using System;
using System.Net.Http.Formatting;
using ChannelManagement;
using System.Configuration;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;
using System.Reflection;
using System.Xml;
using DatabaseHandlers.DatabaseInterface;
using DatabaseHandlers.SQLServerHandler;
using LordaliaServer;
using BelraBex;
using System.Data.Common;
using System.Web.Http;
using System.Web.Http.SelfHost;
using JalvaVel;
using SBase;

namespace WEBHOST
{
  /// <summary>
  /// Console host: optionally updates the database, optionally opens the WCF service on a moved
  /// port, then serves Web API until Enter is pressed.
  /// </summary>
  internal class Program
  {
    static ServiceHost mWCFHost;
    public static bool  WCFHosted = false;
    static void Main(string[] args)
    {
      try
      {
        var baseUrl = "";
        if (JalvaVel.SdlCache.IsLordaliaDevelopmentPC())
        {
          baseUrl = "http://localhost:8523";
        }
        else
        {
          if (args.Length == 0)
          {
            Utils.WriteLog("No startup parameters received !", Utils.LogType.Fatal);
            return;
          }
          baseUrl = args[0];
        }

        if (Utils.IsHostedByLordalia())
        {
          var venueID = getVenueID(baseUrl);
          if (venueID > 0)
            WEBHOST.DBScripts.UpdateDBScripts(venueID);
        }

        var scripts = new BelraBex.SdlDBScripts();
        scripts.DoMetaUpdate();

        // check if WCF must be started...
        try
        {
          // The presence of old.host in the base directory is what turns on WCF hosting.
          if (File.Exists(System.AppDomain.CurrentDomain.BaseDirectory + "old.host"))
          {
            // get the new WCF port...
            int newPort = getNewPort();
            if (newPort > 0)
            {
              //----------------------------------------
              // modify the app.config file and start...
              //----------------------------------------
              
              var doc = new XmlDocument();
              doc.XmlResolver = null;
              doc.Load(System.AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
              var baseAddresses = doc.GetElementsByTagName("baseAddresses");
              if (baseAddresses != null)
              {
                // When two or more base addresses exist, the first is dropped and the next one is
                // rewritten with the new port.
                if (baseAddresses[0].ChildNodes.Count > 1)
                  baseAddresses[0].RemoveChild(baseAddresses[0].ChildNodes[0]);
                baseAddresses[0].ChildNodes[0].Attributes.GetNamedItem("baseAddress").Value = "http://localhost:" + newPort.ToString() + "/LordaliaServer";
              }
              doc.Save(System.AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);

              // Reloads the edited section so the ServiceHost picks up the new address rather than
              // the cached one. Mono's RefreshSection does nothing: there the configuration read at start is
              // dropped, so that the file is read again.
              ConfigurationManager.RefreshSection("system.serviceModel");
              object configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null);
              configSystem?.GetType().GetField("cfg", BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(configSystem, null);
              mWCFHost = new ServiceHost(typeof(LordaliaServer.LordaliaServer));
              mWCFHost.Open();
              // Mono's Open leaves an ambient transaction on this thread, which the database connections opened
              // on it later would join and keep open.
              System.Transactions.Transaction.Current = null;
              // Mono's channel dispatchers take their timeouts from WCF's defaults instead of the binding's, so a
              // client's session left idle for the default receive timeout (10 minutes) was closed: each dispatcher
              // is given its endpoint's binding.
              foreach (ChannelDispatcher dispatcher in mWCFHost.ChannelDispatchers)
              {
                var endpoint = mWCFHost.Description.Endpoints.FirstOrDefault(e => e.ListenUri == dispatcher.Listener.Uri);
                if (endpoint != null)
                  typeof(ChannelDispatcher).GetField("timeouts", BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(dispatcher, endpoint.Binding);
              }
              WCFHosted = true;
            }
          }
        }
        // we ignore exceptions here, because in this case WCF will not be started...
        catch(Exception)
        {
        }

        // The venue the host serves, as the service loads it for each call (the older cache needs OLE DB).
        LordaliaServer.LordaliaServer.venue();

        var config = new HttpSelfHostConfiguration(baseUrl);

        config.Formatters.XmlFormatter.SupportedMediaTypes.Clear();
        
        // The largest message size this setting accepts.
        config.MaxReceivedMessageSize = Int32.MaxValue;

        config.Routes.MapHttpRoute("DefaultApiRoute", "LordaliaServer/{controller}/{action}/{id}", new { controller = "WEB", id = System.Web.Http.RouteParameter.Optional });


        using (var server = new HttpSelfHostServer(config))
        {
          server.OpenAsync().Wait();
          Console.WriteLine($"Web Server running on {baseUrl}/LordaliaServer/WEB/");
          Console.WriteLine("Press Enter to quit.");
          Console.ReadLine();
        }
      }
      catch(Exception e)
      {
        Utils.WriteLog(e, Utils.LogType.Fatal);
      }
    }

    static int getVenueID(string pHostAddress)
    {
      try
      {
        pHostAddress = pHostAddress.Replace("http://", "");
        // Keeps the text after the first colon; a trailing path would make the conversion fail,
        // and the method then returns -1.
        pHostAddress = pHostAddress.Substring(pHostAddress.IndexOf(":") + 1);
        return Convert.ToInt32(pHostAddress);
      }
      catch (Exception e)
      {
        Utils.WriteLog(e, Utils.LogType.Fatal);
        return -1;
      }
    }

    static int getNewPort()
    {
      try
      {
        using (StreamReader sr = new StreamReader(System.AppDomain.CurrentDomain.BaseDirectory + "old.host"))
        {
          var portText = sr.ReadLine();
          // An empty, blank, missing or unparseable first line yields 0, which leaves WCF
          // unstarted.
          if ((portText != null) && (portText.Trim() != ""))
            return Convert.ToInt32(portText);
        }
      }
      catch
      {
        // ignore...
      }
      return 0;
    }
  }
}
