/*
 * XPath helpers for a fake-transaction file: a transactions root whose index attribute holds the
 * current position, and transaction children identified by their own index attributes. The index
 * reader and writer act on the first root carrying that attribute; without one, reading gives 0
 * and writing changes nothing.
 */
using System.Xml;

public class WSFakeReader
{
	private const string				TRANSACTIONS_QUERY					= "/transactions";
	private const string				TRANSACTION_QUERY					= "/transactions/transaction";
	private const string				INDEX_ATTRIBUTE_NAME				= "index";

	public static int ReadTransactionIndex(XmlDocument xmlDocument)
	{
		XmlNodeList nodes	= xmlDocument.SelectNodes(TRANSACTIONS_QUERY);
		foreach (XmlNode node in nodes)
		{
			if (node.Attributes[INDEX_ATTRIBUTE_NAME] != null)
			{
				return int.Parse(node.Attributes[INDEX_ATTRIBUTE_NAME].Value);
			}
		}
		return 0;
	}

	public static void WriteTransactionIndex(ref XmlDocument xmlDocument, int index)
	{
		XmlNodeList nodes	= xmlDocument.SelectNodes(TRANSACTIONS_QUERY);
		foreach (XmlNode node in nodes)
		{
			if (node.Attributes[INDEX_ATTRIBUTE_NAME] != null)
			{
				node.Attributes[INDEX_ATTRIBUTE_NAME].Value = index.ToString();
				return;
			}
		}
	}

	public static string ReadTransactionOfIndex(XmlDocument xmlDocument, int index)
	{
		// Returns the inner XML of the first transaction with that index, or empty if there is
		// none.
		string query = "/transactions/transaction[@index='" + index + "']";
		XmlNodeList nodes = xmlDocument.SelectNodes(query);
		foreach (XmlNode node in nodes)
		{
			return node.InnerXml;
		}
		return string.Empty;
	}
}
