/*
 * Sends and parses the SOAP messages for the advertising web service, keeping the session ID and
 * the ad space list in static fields shared by every caller. SendMessage hands each request to a
 * new DynadvertDLL.Dynadvert instance. Both readers walk the XML response with a forward-only
 * reader and remember the last element name, so the text node after it can be matched to that
 * element. Each reader returns the parsed return code, which isOK checks against the accepted
 * codes.
 */
using System.Text;
using System.IO;
using System.Xml;
using System.Collections.Generic;

public class DynAdvert
{
    private static string sessionID = "";
    /// <summary>
    /// Return codes that isOK treats as success; only 0 is listed.
    /// </summary>
    private static readonly int[] okErrorCodes = new int[] { 0 };

    /// <summary>
    /// Rebuilt on every ReadGetAdvertisersResponse call, with one entry per AD_SPACE_CONFIGURATION
    /// element.
    /// </summary>
    private static List<int> adSpaces;

    public static string WriteGetAdvertisersRequest()
    {
        StringBuilder s = new StringBuilder();
        return s.ToString();
    }

    public static string WriteNotifyViewingsRequest()
    {
        StringBuilder s = new StringBuilder();
        return s.ToString();
    }

    public static string SendMessage(string request)
    {
        DynadvertDLL.Dynadvert dyn = new DynadvertDLL.Dynadvert();
        return dyn.sendSoapMessage(request);
    }

    public static int ReadGetAdvertisersResponse(string response)
    {
        // Stays at the internal error code (-777) when the response has no RETURN_CODE text, so
        // the caller sees an error.
        int errorCode = AuthenticationWebServices.internalErrorCode;
        string field = "";
        int i = 0;

        adSpaces = new List<int>();
        
        XmlReader reader = XmlReader.Create(new StringReader(response));

        while (reader.Read())
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element: // The node is an element.
                    field = reader.Name;
                    break;

                case XmlNodeType.EndElement:
                    // Each closing AD_SPACE_CONFIGURATION stores the last AD_SPACE_ID read inside
                    // it, then resets i, so a block without an ID adds 0. For example, two blocks
                    // with IDs 3 and 7 give adSpaces [3, 7].
                    if (reader.Name == "AD_SPACE_CONFIGURATION")
                    {
                        adSpaces.Add(i);
                        i = 0;
                    }
                    break;

                case XmlNodeType.Text:
                    switch (field)
                    {
                        case "SESSION_ID":
                            sessionID = reader.Value;
                            break;

                        case "RETURN_CODE":
                            errorCode = int.Parse(reader.Value);
                            break;

                        case "ADVERTISER_ID":
                            int id = int.Parse(reader.Value);
                            break;

                        case "AD_SPACE_ID":
                            i = int.Parse(reader.Value);
                            break;
                    }
                    // Cleared so that a later text node with no new start element before it is not
                    // stored under the previous element's name.
                    field = "";
                    break;
            }
        }

        // Clears the shared return message, which the web service wrappers read right after
        // parsing.
        AuthenticationWebServices.SetReturnMessage("");
        reader.Close();

        return errorCode;
    }

    public static int ReadNotifyViewingsResponse(string response)
    {
        int errorCode = AuthenticationWebServices.internalErrorCode;
        string field = "";

        XmlReader reader = XmlReader.Create(new StringReader(response));

        while (reader.Read())
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element: // The node is an element.
                    field = reader.Name;
                    break;

                case XmlNodeType.Text:
                    // Only RETURN_CODE is used here; text under any other element is ignored.
                    if (field == "RETURN_CODE")
                        errorCode = int.Parse(reader.Value);
                    field = "";
                    break;
            }
        }

        AuthenticationWebServices.SetReturnMessage("");
        reader.Close();

        return errorCode;
    }

    /// <summary>
    /// Linear search of okErrorCodes: 0 gives true, while -777 or any other unlisted code gives
    /// false.
    /// </summary>
    public static bool isOK(int errorCode)
    {
        for (int i = 0; i < okErrorCodes.Length; i++)
        {
            if (okErrorCodes[i] == errorCode)
            {
                return true;
            }
        }
        return false;
    }
}
