using System;
using System.Net.Http;
using ValsaNix;
using MideVio;

using ZaldaNex;

using Newtonsoft.Json;


namespace PrisaNix
{
    public class HelperResult
    {
        public bool hasError {get; set;}
        public AgentMessageResult agentMessageResult { get; set; }
        public string error { get; set; }
        public HelperResult(bool hasError, AgentMessageResult agentMessageResult, string error)
        {
            this.hasError = hasError;
            this.agentMessageResult = agentMessageResult;
            this.error = error;
        }
    }

    class HTTPJsonHelper
	{
        public static HelperResult PostOCRAdminMessageSync(string url, string api, string action, string parameter, out string retString)
        {
            var finalArg = ObriLinDes3Strings.Encrypt(String.Join("|", action, parameter, Guid.NewGuid().ToString()));
            var content = new StringContent(finalArg);
            var retTuple = HTTPHelper.UrlPostTuple(url, api, content, out retString);
            if ((retTuple.jsonResult != null) && (!retTuple.hasError))
            {
                AgentMessageResult amr = JsonConvert.DeserializeObject<AgentMessageResult>(retTuple.jsonResult);
                return new HelperResult(false, amr, null);
            }
            return new HelperResult(true, null, retTuple.jsonResult);
        }
    }
}
