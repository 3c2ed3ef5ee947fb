/*
 * Exception that carries only a message string, passed to the base Exception.
 */
using System;

public class SMKWrongXMLException : Exception
{ 
    public SMKWrongXMLException(string s) : base(s)
        {}
}
