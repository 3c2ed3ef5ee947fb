/*
 * Web service call that fetches the advertisers. Its overrides build the request with
 * DynAdvert.WriteGetAdvertisersRequest and send it through DynAdvert.SendMessage. The reply
 * becomes a WSResult holding the parsed return code and the shared return message.
 */
using System;

public class GetAdvertisersWS : DynAdvertWS
{
    public GetAdvertisersWS() : base()
    {
    }

    public GetAdvertisersWS(Action<WSResult> responseTarget) : base(responseTarget)
    {
    }

    protected override string GetFakeRequestKey()
    {
        return Configuration.GetStrValue("");
    }

    protected override string GetFakeResponseKey()
    {
        return Configuration.GetStrValue("");
    }

    protected override string WriteRequest()
    {
        return DynAdvert.WriteGetAdvertisersRequest();
    }

    protected override string Request(string request)
    {
        return DynAdvert.SendMessage(request);
    }

    protected override WSResult ReadResponse(string response)
    {
        // Parsing also refreshes DynAdvert's static session ID and ad space list as a side effect.
        WSResult result = new WSResult(DynAdvert.ReadGetAdvertisersResponse(response), this);
        result.SetResultMessage(AuthenticationWebServices.GetReturnMessage());
        return result;
    }

    protected override string RequestSummary()
    {
        return string.Empty;
    }

    protected override string ResponseSummary()
    {
        return string.Empty;
    }

    protected override int ErrorOffset()
    {
        // Offset for this call's error codes; NotifyViewingsWS uses 5200.
        return 5100;
    }
}
