/*
 * Every operation goes through SoapHttpClientProtocol.Invoke. Invoke serializes the arguments as
 * literal, wrapped elements in the reportingservices namespace and returns the response parts as
 * an object array. LoadReport's header is marked Out, so the SOAP layer stores the returned
 * ExecutionHeader in ExecutionHeaderValue. SetExecutionParameters and Render use the default In
 * direction and send whatever that field holds. They must therefore follow LoadReport on the same
 * instance, or have an ID set by hand.
 */
using System;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Microsoft.Reporting.WinForms.Internal.Soap.ReportingServices2005.Execution
{
    // Client of the report server's execution service (ReportExecution2005.asmx), as a web
    // reference generates it: the operations CustomDocuments calls. LoadReport opens an execution
    // whose ID the ExecutionHeader carries to the later calls.

    [WebServiceBinding(Name = "ReportExecutionServiceSoap", Namespace = Ns)]
    public class ReportExecutionService : SoapHttpClientProtocol
    {
        /// <summary>
        /// This builds each SOAPAction as Ns plus "/" plus the operation name, and it is also the
        /// namespace of request and response elements. It has to match the server's schema exactly.
        /// </summary>
        const string Ns = "http://schemas.microsoft.com/sqlserver/2005/06/30/reporting/reportingservices";

        /// <summary>
        /// The SOAP layer writes this field after LoadReport and reads it for the later calls.
        /// Sharing one proxy between two executions would send the most recent ID to both.
        /// </summary>
        public ExecutionHeader ExecutionHeaderValue;

        [SoapHeader("ExecutionHeaderValue", Direction = SoapHeaderDirection.Out)]
        [SoapDocumentMethod(Ns + "/LoadReport", RequestNamespace = Ns, ResponseNamespace = Ns,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("executionInfo")]
        public ExecutionInfo LoadReport(string Report, string HistoryID)
        {
            // Element 0 of the response array is the return value, the executionInfo element.
            return (ExecutionInfo)Invoke("LoadReport", new object[] { Report, HistoryID })[0];
        }

        [SoapHeader("ExecutionHeaderValue")]
        [SoapDocumentMethod(Ns + "/SetExecutionParameters", RequestNamespace = Ns, ResponseNamespace = Ns,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("executionInfo")]
        public ExecutionInfo SetExecutionParameters(ParameterValue[] Parameters, string ParameterLanguage)
        {
            // Parameter values travel as strings in ParameterValue. The header must already carry
            // the execution ID from LoadReport.
            return (ExecutionInfo)Invoke("SetExecutionParameters", new object[] { Parameters, ParameterLanguage })[0];
        }

        [SoapHeader("ExecutionHeaderValue")]
        [SoapDocumentMethod(Ns + "/Render", RequestNamespace = Ns, ResponseNamespace = Ns,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("Result", DataType = "base64Binary")]
        public byte[] Render(string Format, string DeviceInfo, out string Extension, out string MimeType, out string Encoding,
            out Warning[] Warnings, out string[] StreamIds)
        {
            // Invoke returns the return value first, then the out parameters in declaration order.
            // So indexes 1 to 5 map to Extension through StreamIds.
            object[] results = Invoke("Render", new object[] { Format, DeviceInfo });
            Extension = (string)results[1];
            MimeType = (string)results[2];
            Encoding = (string)results[3];
            Warnings = (Warning[])results[4];
            StreamIds = (string[])results[5];
            // Element 0 holds the Result element, already decoded from base64Binary to bytes by
            // the serializer.
            return (byte[])results[0];
        }
    }

    [XmlType(Namespace = "http://schemas.microsoft.com/sqlserver/2005/06/30/reporting/reportingservices")]
    [XmlRoot(Namespace = "http://schemas.microsoft.com/sqlserver/2005/06/30/reporting/reportingservices", IsNullable = false)]
    public class ExecutionHeader : SoapHeader
    {
        public string ExecutionID;
    }

    [XmlType(Namespace = "http://schemas.microsoft.com/sqlserver/2005/06/30/reporting/reportingservices")]
    public class ExecutionInfo
    {
        public string ExecutionID;
        public string ReportPath;
    }

    [XmlType(Namespace = "http://schemas.microsoft.com/sqlserver/2005/06/30/reporting/reportingservices")]
    public class ParameterValue
    {
        public string Name;
        public string Value;
        public string Label;
    }

    [XmlType(Namespace = "http://schemas.microsoft.com/sqlserver/2005/06/30/reporting/reportingservices")]
    public class Warning
    {
        public string Code;
        public string Severity;
        public string ObjectName;
        public string ObjectType;
        public string Message;
    }
}
