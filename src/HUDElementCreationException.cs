/*
 * Exception carrying only a message and, optionally, an inner exception, both passed straight to
 * Exception.
 */
using System;


public class HUDElementCreationException : Exception
{
	public HUDElementCreationException(string message) : base(message) { }
	public HUDElementCreationException(string message, Exception innerException ) : base(message, innerException) { }
}
