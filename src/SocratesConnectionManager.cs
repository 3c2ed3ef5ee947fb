/*
 * Connection manager whose Call creates the SOAP client on first use and then returns an empty
 * string. GetGroupErrorCode always reports group 2.
 */
using System;
using SMKsocratesCOMDLL;
using UnityEngine;
using SystemCheckDLL;


public class SocratesConnectionManager : IConnectionManager
{
    private SMKsocratesCOMDLL.socratesSOAP socrates;
    public string Call(string request)
    {
        if (socrates == null)
        {
            socrates = new SMKsocratesCOMDLL.socratesSOAP();
        }

        return String.Empty;
    }

    public string GetGroupErrorCode()
    {
        return (2).ToString();
    }
}
